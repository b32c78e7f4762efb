/*
 * Level configuration holding an optional hero damage multiplier, kept in a private serialized
 * field and exposed only as a read-only property.
 */
using System;
using com.beltelor.TLPLib.Extensions;
using GenerationAttributes;
using UnityEngine;

namespace Assets.Code.Configuration {
  [Serializable]
  [GenConstructor]
  [GenToString]
  [GenEquals]
  [GenGetHashCode]
  public partial struct LevelCfg {
    [SerializeField] UnityOptionHeroDamageMultiplier _heroDamageMultiplierOpt;
    public UnityOptionHeroDamageMultiplier heroDamageMultiplierOpt => _heroDamageMultiplierOpt;
  }
}
