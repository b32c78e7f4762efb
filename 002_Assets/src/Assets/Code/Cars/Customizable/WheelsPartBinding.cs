/*
 * Binds a wheel part to its WheelType, exposing it both as that type and as the general part type;
 * wheel types are never removable.
 */
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Utilities;
using com.beltelor.TLPLib.validations;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Cars.Customizable {
  public class WheelPartBinding : CarPartBinding {
    [SerializeField, NotNull] private WheelType _type;

    public WheelType specificType { get { return _type; } }
    /// <summary>
    /// Returns the same object as specificType, so code using the base binding still gets the wheel
    /// type.
    /// </summary>
    public override CarPartType type { get { return specificType; } }
  }

  public sealed class WheelType : CarPartType
  {
    /// <summary>
    /// Fixed at false, with no field to change it per asset.
    /// </summary>
    public override bool removable { get { return false; } }
  }
}
