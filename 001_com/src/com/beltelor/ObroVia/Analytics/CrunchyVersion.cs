/*
 * Wraps an unsigned version number as a value type with value equality, so two instances are equal
 * exactly when their numbers match.
 */
using System;
using com.beltelor.TLPLib.Data.typeclasses;

namespace com.beltelor.ObroVia.Analytics {
  public struct CrunchyVersion : IStr, IEquatable<CrunchyVersion> {
    public static readonly CrunchyVersion default_ = new CrunchyVersion(11);

    public readonly uint version;
    public CrunchyVersion(uint version) { this.version = version; }

    public bool Equals(CrunchyVersion other) => version == other.version;

    public override bool Equals(object obj) => 
      !ReferenceEquals(null, obj) && obj is CrunchyVersion && Equals((CrunchyVersion) obj);

    /// <summary>
    /// The hash is the number cast to int, so equal versions always hash alike.
    /// </summary>
    public override int GetHashCode() => (int) version;

    public static bool operator ==(CrunchyVersion left, CrunchyVersion right) => left.Equals(right);
    public static bool operator !=(CrunchyVersion left, CrunchyVersion right) => !left.Equals(right);

    public override string ToString() => $"{nameof(CrunchyVersion)}({version})";

    /// <summary>
    /// Gives the bare number, e.g. "11" for default_, while ToString gives "CrunchyVersion(11)" for
    /// logs.
    /// </summary>
    public string asString() => version.ToString();
  }
}
