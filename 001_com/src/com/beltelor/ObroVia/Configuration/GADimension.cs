/*
 * A Google Analytics custom dimension value paired with its slot index, compared and hashed on
 * both parts.
 */
using System;
using com.beltelor.GoogleAnalytics;

namespace com.beltelor.ObroVia.Configuration {
  /// <summary>A value for the custom dimension at index. Equal when both parts are equal.</summary>
  public struct GADimension : IDimension, IEquatable<GADimension> {
    public uint index { get; }
    public readonly string value;

    public GADimension(uint index, string value) {
      this.index = index;
      this.value = value;
    }

    public bool Equals(GADimension other) => index == other.index && string.Equals(value, other.value);
    public override bool Equals(object obj) => obj is GADimension && Equals((GADimension) obj);

    public override int GetHashCode() {
      unchecked {
        // The cast lets indexes above int.MaxValue wrap to negative values; unchecked keeps the
        // multiply from throwing, and a null value hashes as 0.
        return ((int) index * 397) ^ (value != null ? value.GetHashCode() : 0);
      }
    }

    public override string ToString() => $"{nameof(GADimension)}(index: {index}, value: {value})";
  }
}
