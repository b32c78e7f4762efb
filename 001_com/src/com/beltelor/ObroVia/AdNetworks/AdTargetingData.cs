/*
 * Immutable value holding an optional gender, an optional age and a data-collection restriction
 * for ad targeting. Equality is field by field, so two instances are equal only when all three
 * fields match.
 */
using System;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.AdNetworks {
  public struct AdTargetingData : IEquatable<AdTargetingData> {
    public readonly Option<Gender> gender;
    public readonly Option<Age> age;

    public readonly user_consent.ThingRestriction dataCollection;

    public AdTargetingData(
      Option<Gender> gender, Option<Age> age, user_consent.ThingRestriction dataCollection
    ) {
      this.gender = gender;
      this.age = age;
      this.dataCollection = dataCollection;
    }

    public override string ToString() =>
      $"{nameof(AdTargetingData)}(gender: {gender}, age: {age}, dataCollection: {dataCollection})";

    /// <summary>
    /// Combines the three field hashes with the usual multiply-by-397-and-XOR pattern; unchecked
    /// lets the multiplication wrap instead of throwing on overflow.
    /// </summary>
    public override int GetHashCode() {
      unchecked {
        var hashCode = gender.GetHashCode();
        hashCode = (hashCode * 397) ^ age.GetHashCode();
        // The restriction is an enum, so its numeric value serves directly as its hash.
        hashCode = (hashCode * 397) ^ (int) dataCollection;
        return hashCode;
      }
    }

    public bool Equals(AdTargetingData other) =>
      gender.Equals(other.gender)
      && age.Equals(other.age)
      && dataCollection == other.dataCollection;

    /// <summary>
    /// Returns false for null or for a boxed value of any other type before it unboxes.
    /// </summary>
    public override bool Equals(object obj) => obj is AdTargetingData && Equals((AdTargetingData) obj);

    public static bool operator ==(AdTargetingData left, AdTargetingData right) => left.Equals(right);

    public static bool operator !=(AdTargetingData left, AdTargetingData right) => !left.Equals(right);
  }
}
