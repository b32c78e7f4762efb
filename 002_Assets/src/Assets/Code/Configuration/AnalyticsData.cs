/*
 * Wraps an optional experiment name in an immutable value type. Equality, hashing and the text
 * form all depend only on that one option, so two instances are equal exactly when their options
 * are equal.
 */
using System;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Configuration {
  public struct AnalyticsData : IEquatable<AnalyticsData> {
    public readonly Option<string> experimentName;

    public AnalyticsData(Option<string> experimentName) {
      this.experimentName = experimentName;
    }

    public override string ToString() => $"{GetType().Name}(experimentName: {experimentName})";

    public override int GetHashCode() {
      unchecked {
        var result = 0;
        // With one field and a zero seed, the 397 multiply adds nothing, so the result is simply
        // the option's own hash.
        result = (result * 397) ^ experimentName.GetHashCode();
        return result;
      }
    }

    public bool Equals(AnalyticsData other) => experimentName.Equals(other.experimentName);

    public override bool Equals(object obj) =>
      ReferenceEquals(null, obj) ? false : obj is AnalyticsData && Equals((AnalyticsData) obj);

    public static bool operator ==(AnalyticsData left, AnalyticsData right) => left.Equals(right);

    public static bool operator !=(AnalyticsData left, AnalyticsData right) => !left.Equals(right);
  }
}
