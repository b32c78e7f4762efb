/*
 * Holds a single float multiplier as a serializable value type that Unity can fill through the
 * private field. Equality, hashing and the text form all go through that one float.
 */
using System;
using UnityEngine;

namespace Assets.Code.Configuration {
  [System.Serializable]
  public struct HeroDamageMultiplier : IEquatable<HeroDamageMultiplier> {
    [SerializeField] private float _value;

    public HeroDamageMultiplier(float _value) {
      this._value = _value;
    }

    public float value => _value;

    public override string ToString() => $"{GetType().Name}(_value: {_value})";

    public override int GetHashCode() {
      unchecked {
        var result = 0;
        // The zero seed times 397 contributes nothing, so the result equals the float's own hash
        // code.
        result = (result * 397) ^ _value.GetHashCode();
        return result;
      }
    }

    /// <summary>
    /// Uses float.Equals rather than ==, so two NaN multipliers count as equal, and equality stays
    /// consistent with hashing.
    /// </summary>
    public bool Equals(HeroDamageMultiplier other) => _value.Equals(other._value);

    public override bool Equals(object obj) =>
      ReferenceEquals(null, obj) ? false :
      obj is HeroDamageMultiplier && Equals((HeroDamageMultiplier) obj);

    public static bool operator ==(HeroDamageMultiplier left, HeroDamageMultiplier right) =>
      left.Equals(right);

    public static bool operator !=(HeroDamageMultiplier left, HeroDamageMultiplier right) =>
      !left.Equals(right);
  }
}
