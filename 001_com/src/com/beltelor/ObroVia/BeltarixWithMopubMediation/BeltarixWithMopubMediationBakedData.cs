/*
 * Immutable value holding one build flag, with value equality: two instances are equal exactly
 * when their flags match.
 */
using System;

namespace com.beltelor.ObroVia.BeltarixWithMopubMediation {
  public class BeltarixWithMopubMediationBakedData : IEquatable<BeltarixWithMopubMediationBakedData> {
    public readonly bool isFeaturingBuild;

    public BeltarixWithMopubMediationBakedData(bool isFeaturingBuild) {
      this.isFeaturingBuild = isFeaturingBuild;
    }

    public override string ToString() {
      return "BeltarixWithMopubMediationBakedData(isFeaturingBuild: " + isFeaturingBuild + ")";
    }

    public override int GetHashCode() {
      unchecked {
        var hashCode = 0;
        // With a zero seed the multiply adds nothing, so the result is simply the flag's own hash.
        hashCode = (hashCode * 397) ^ isFeaturingBuild.GetHashCode();
        return hashCode;
      }
    }

    public bool Equals(BeltarixWithMopubMediationBakedData other) {
      // Casting to object forces a reference comparison instead of calling the overloaded ==
      // operator, which would recurse back into Equals.
      if ((object) other == null) return false;
      if ((object) this == other) return true;
      return isFeaturingBuild.Equals(other.isFeaturingBuild);
    }

    public override bool Equals(object obj) {
      if (obj == null) return false;
      if (this == obj) return true;
      return obj is BeltarixWithMopubMediationBakedData && Equals((BeltarixWithMopubMediationBakedData) obj);
    }

    public static bool operator ==(BeltarixWithMopubMediationBakedData left, BeltarixWithMopubMediationBakedData right) {
      // The static object.Equals handles null on either side before calling the virtual Equals
      // override.
      return Equals(left, right);
    }

    public static bool operator !=(BeltarixWithMopubMediationBakedData left, BeltarixWithMopubMediationBakedData right) {
      return !Equals(left, right);
    }
  }
}
