/*
 * Holds the array of Google Analytics custom dimensions to send, compares them element by element
 * and exposes them as a dimension-to-value dictionary.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Extensions;

namespace com.beltelor.ObroVia.Configuration {
  public struct GADimensionData : IEquatable<GADimensionData> {
    public readonly ImmutableArray<GADimension> dimensions;

    public GADimensionData(ImmutableArray<GADimension> dimensions) {
      this.dimensions = dimensions;
    }

    /// <summary>
    /// Order matters: the same dimensions in another order are not equal.
    /// </summary>
    public bool Equals(GADimensionData other) => dimensions.SequenceEqual(other.dimensions);

    public override bool Equals(object obj) {
      if (obj == null) return false;
      return obj is GADimensionData && Equals((GADimensionData) obj);
    }

    public override int GetHashCode() => dimensions.GetHashCode();

    public static bool operator ==(GADimensionData left, GADimensionData right) => left.Equals(right);
    public static bool operator !=(GADimensionData left, GADimensionData right) => !left.Equals(right);

    public override string ToString() => $"{nameof(GADimensionData)}[{dimensions.mkString(",")}]";

    /// <summary>
    /// Each dimension is its own key and its value is the text sent; a new dictionary is built on
    /// every read.
    /// </summary>
    public IDictionary<IDimension, string> values =>
      dimensions.toDict<GADimension, IDimension, string>(d => d, d => d.value);
  }
}
