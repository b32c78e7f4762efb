/*
 * Part type whose removable flag is set per asset, unlike the fixed answer a base type might give.
 */
using com.beltelor.TLPLib.Collection;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Utilities;
using UnityEngine;

namespace Assets.Code.Cars.Customizable {
  public class RemovableCarPartType : CarPartTypeWithOrder {
    /// <summary>
    /// Protected so that subclasses can read or set it.
    /// </summary>
    [SerializeField] protected bool _removable;

    public override bool removable { get { return _removable; } }
  }
}
