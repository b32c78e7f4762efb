using System;
using GenerationAttributes;
using JetBrains.Annotations;

namespace com.beltelor.ObroVia.AdNetworks {
  /// <summary>
  /// Base for named ad placements. Equality and hashing use only the value string, so instances of
  /// two different subclasses with the same value compare equal, and type() plays no part.
  /// </summary>
  public abstract class Placement : IEquatable<Placement> {
    public readonly string value;

    protected abstract PlacementType type();

    public Placement(string value) {
      this.value = value;
    }

    public override string ToString() => $"Placement(value: {value})";

    [PublicAPI]
    public override int GetHashCode() => unchecked((0 * 397) ^ (value != null ? value.GetHashCode() : 0));

    public bool Equals(Placement other) {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      return string.Equals(value, other.value);
    }

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      return obj is Placement && Equals((Placement) obj);
    }

    /// <summary>
    /// The static object.Equals handles null on either side before calling the virtual Equals, so
    /// null == null is true.
    /// </summary>
    public static bool operator ==(Placement left, Placement right) => Equals(left, right);
    public static bool operator !=(Placement left, Placement right) => !Equals(left, right);
  }
}
