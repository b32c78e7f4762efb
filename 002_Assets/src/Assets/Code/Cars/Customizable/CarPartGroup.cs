/*
 * Asset grouping car part bindings into an array that validation requires to be set and non-empty.
 */
using JetBrains.Annotations;
using com.beltelor.TLPLib.validations;
using UnityEngine;

namespace Assets.Code.Cars.Customizable {
  public class CarPartGroup : ScriptableObject {
    [SerializeField, NotNull, NonEmpty]
    CarPartBinding[] _parts;

    public CarPartBinding[] parts => _parts;
  }
}
