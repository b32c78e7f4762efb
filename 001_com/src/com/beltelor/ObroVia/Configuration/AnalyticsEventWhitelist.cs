/*
 * An equatable value holding the set of analytics event names allowed for GA. Equality compares
 * elements rather than set references.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.TLPLib.Extensions;

namespace com.beltelor.ObroVia.Configuration {
  public struct AnalyticsEventWhitelist : IEquatable<AnalyticsEventWhitelist> {
    public readonly ImmutableHashSet<string> gaWhitelist;

    public AnalyticsEventWhitelist(ImmutableHashSet<string> gaWhitelist) {
      this.gaWhitelist = gaWhitelist;
    }

    /// <summary>
    /// Compares elements in the order they enumerate; gaWhitelist must not be null on either side,
    /// since SequenceEqual throws on null.
    /// </summary>
    public bool Equals(AnalyticsEventWhitelist other) => Enumerable.SequenceEqual(gaWhitelist, other.gaWhitelist);

    public override bool Equals(object obj) {
      if (obj == null) return false;
      return obj is AnalyticsEventWhitelist && Equals((AnalyticsEventWhitelist) obj);
    }

    /// <summary>
    /// A null set hashes to 0.
    /// </summary>
    public override int GetHashCode() => gaWhitelist?.GetHashCode() ?? 0;

    public static bool operator ==(AnalyticsEventWhitelist left, AnalyticsEventWhitelist right) => left.Equals(right);
    public static bool operator !=(AnalyticsEventWhitelist left, AnalyticsEventWhitelist right) => !left.Equals(right);

    public override string ToString() =>
      $"{nameof(AnalyticsEventWhitelist)}[" +
      $"{nameof(gaWhitelist)}: {IEnumerableExts.asDebugString(gaWhitelist, false, false)}" + "]";
  }
}
