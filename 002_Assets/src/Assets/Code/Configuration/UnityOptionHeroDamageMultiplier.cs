/*
 * Serializable, non-generic UnityOption for HeroDamageMultiplier; the constructor passes the
 * optional value to the base.
 */
using System;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.unity_serialization;

namespace Assets.Code.Configuration {
  [Serializable] public class UnityOptionHeroDamageMultiplier : UnityOption<HeroDamageMultiplier> {
    public UnityOptionHeroDamageMultiplier(Option<HeroDamageMultiplier> value) : base(value) { }
  }
}
