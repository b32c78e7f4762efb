/*
 * Holds a single integer coin amount as a serializable value type. Unity fills the private
 * serialized field, or code sets it through the constructor, and equality, hashing and the text
 * form all use only that integer.
 */
using System;
using UnityEngine;

namespace Assets.Code.Configuration {
  [System.Serializable]
  public struct FreeCoinsForRewardedAd : IEquatable<FreeCoinsForRewardedAd> {
    [SerializeField] private int _value;

    public FreeCoinsForRewardedAd(int _value) {
      this._value = _value;
    }

    public int value => _value;

    public override string ToString() => $"{GetType().Name}(_value: {_value})";

    public override int GetHashCode() {
      unchecked {
        var result = 0;
        // Seed 0 times 397 stays 0, so the hash is just the stored integer; for example, a value
        // of 5 hashes to 5.
        result = (result * 397) ^ _value;
        return result;
      }
    }

    public bool Equals(FreeCoinsForRewardedAd other) => _value == other._value;

    public override bool Equals(object obj) =>
      ReferenceEquals(null, obj) ? false :
      obj is FreeCoinsForRewardedAd && Equals((FreeCoinsForRewardedAd) obj);

    public static bool operator ==(FreeCoinsForRewardedAd left, FreeCoinsForRewardedAd right) =>
      left.Equals(right);

    public static bool operator !=(FreeCoinsForRewardedAd left, FreeCoinsForRewardedAd right) =>
      !left.Equals(right);
  }
}
