/*
 * Holds a three-part version number, parses it from dotted text and orders values part by part,
 * major first, so 1.10.0 sorts after 1.9.5.
 */
using System;
using System.Linq;

namespace com.beltelor.TLPLib.Utilities {
  /// <summary>A dotted version number ("1.2.3") that compares part by part.</summary>
  public struct VersionNumber : IEquatable<VersionNumber>, IComparable<VersionNumber> {
    public readonly int major, minor, bugfix;

    public VersionNumber(int major, int minor, int bugfix) {
      this.major = major;
      this.minor = minor;
      this.bugfix = bugfix;
    }

    /// <summary>Missing parts are 0; text that is not a version number throws.</summary>
    public static VersionNumber parse(string s) {
      // Each dot-separated part goes through int.Parse, so text like "1..2" throws. Parts past the
      // third must still be numbers, but they are ignored.
      var parts = s.Split('.').Select(int.Parse).ToArray();
      return new VersionNumber(
        parts.Length > 0 ? parts[0] : 0, parts.Length > 1 ? parts[1] : 0, parts.Length > 2 ? parts[2] : 0
      );
    }

    public string asString => $"{major}.{minor}.{bugfix}";

    public int CompareTo(VersionNumber other) {
      var c = major.CompareTo(other.major);
      if (c != 0) return c;
      c = minor.CompareTo(other.minor);
      return c != 0 ? c : bugfix.CompareTo(other.bugfix);
    }

    /// <summary>
    /// Equality follows the comparison, and equal values get the same hash code built from all
    /// three parts.
    /// </summary>
    public bool Equals(VersionNumber other) => CompareTo(other) == 0;
    public override bool Equals(object obj) => obj is VersionNumber other && Equals(other);
    public override int GetHashCode() => (major * 397 ^ minor) * 397 ^ bugfix;

    public override string ToString() => asString;
  }
}
