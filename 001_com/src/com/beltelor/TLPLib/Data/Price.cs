/*
 * Holds a price as an integer count of cents, compared and hashed by that count.
 */
using System;

namespace com.beltelor.TLPLib.Data {
  /// <summary>A price in cents.</summary>
  [Serializable]
  public struct Price : IEquatable<Price> {
    [UnityEngine.SerializeField] int _cents;

    public Price(int cents) { _cents = cents; }

    public int cents => _cents;

    public bool Equals(Price other) => _cents == other._cents;
    public override bool Equals(object obj) => obj is Price other && Equals(other);
    public override int GetHashCode() => _cents;
    /// <summary>
    /// 1234 cents prints as "Price(12.34)" and 7 prints as "Price(0.07)". D2 pads the cents to two
    /// digits.
    /// </summary>
    public override string ToString() => $"{nameof(Price)}({_cents / 100}.{Math.Abs(_cents % 100):D2})";
  }
}
