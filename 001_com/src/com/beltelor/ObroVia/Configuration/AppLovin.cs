/*
 * Immutable value types for AppLovin ad settings: AppLovinSharedCfg holds sdkKey, AppLovinTierCfg
 * holds the banner, interstitial and rewarded ids for one tier, and AppLovinCfg pairs one shared
 * part with a TieredAdNet of tier parts. Each struct compares its fields one by one, using ordinal
 * string comparison. Each folds the same fields into a hash by multiplying by 397 and xoring, so
 * equal values hash alike. The == and != operators and Equals(object) all go through the typed
 * Equals.
 */
using System;

namespace com.beltelor.ObroVia.Configuration {
  public struct AppLovinSharedCfg : IEquatable<AppLovinSharedCfg> {
    public readonly string sdkKey;

    public AppLovinSharedCfg(string sdkKey) {
      this.sdkKey = sdkKey;
    }

    public override string ToString() {
      return "AppLovinSharedCfg(sdkKey: " + sdkKey + ")";
    }

    public override int GetHashCode() {
      // A default-constructed value has a null sdkKey and hashes to 0, which agrees with
      // string.Equals treating two nulls as equal.
      return sdkKey != null ? sdkKey.GetHashCode() : 0;
    }

    public bool Equals(AppLovinSharedCfg other) {
      return string.Equals(sdkKey, other.sdkKey);
    }

    public override bool Equals(object obj) {
      // Returns false for null or for a boxed value of any other type instead of throwing on the
      // cast.
      if (obj == null) return false;
      return obj is AppLovinSharedCfg && Equals((AppLovinSharedCfg) obj);
    }

    public static bool operator ==(AppLovinSharedCfg left, AppLovinSharedCfg right) {
      return left.Equals(right);
    }

    public static bool operator !=(AppLovinSharedCfg left, AppLovinSharedCfg right) {
      return !left.Equals(right);
    }
  }

  public struct AppLovinTierCfg : IEquatable<AppLovinTierCfg> {
    public readonly string bannerId;
    public readonly string interstitialId;
    public readonly string rewardedId;

    public AppLovinTierCfg(string bannerId, string interstitialId, string rewardedId) {
      this.bannerId = bannerId;
      this.interstitialId = interstitialId;
      this.rewardedId = rewardedId;
    }

    public override string ToString() {
      return
        "AppLovinTierCfg(bannerId: " + bannerId +
        ", interstitialId: " + interstitialId +
        ", rewardedId: " + rewardedId + ")";
    }

    public override int GetHashCode() {
      // unchecked lets the multiplications wrap on overflow instead of throwing. Example: if
      // bannerId hashes to 1 and the other two ids are null, the result goes 1*397=397, then
      // 397*397=157609.
      unchecked {
        var hashCode = bannerId != null ? bannerId.GetHashCode() : 0;
        hashCode = (hashCode * 397) ^ (interstitialId != null ? interstitialId.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (rewardedId != null ? rewardedId.GetHashCode() : 0);
        return hashCode;
      }
    }

    public bool Equals(AppLovinTierCfg other) {
      return
        string.Equals(bannerId, other.bannerId)
        && string.Equals(interstitialId, other.interstitialId)
        && string.Equals(rewardedId, other.rewardedId);
    }

    public override bool Equals(object obj) {
      if (obj == null) return false;
      return obj is AppLovinTierCfg && Equals((AppLovinTierCfg) obj);
    }

    public static bool operator ==(AppLovinTierCfg left, AppLovinTierCfg right) {
      return left.Equals(right);
    }

    public static bool operator !=(AppLovinTierCfg left, AppLovinTierCfg right) {
      return !left.Equals(right);
    }
  }

  public struct AppLovinCfg : IEquatable<AppLovinCfg> {
    public readonly AppLovinSharedCfg shared;
    public readonly TieredAdNet<AppLovinTierCfg> tiers;

    public AppLovinCfg(AppLovinSharedCfg shared, TieredAdNet<AppLovinTierCfg> tiers) {
      this.shared = shared;
      this.tiers = tiers;
    }

    public override string ToString() {
      return "AppLovinCfg(shared: " + shared + ", tiers: " + tiers + ")";
    }

    public override int GetHashCode() {
      unchecked {
        var hashCode = shared.GetHashCode();
        // tiers is a reference and may be null; a null tiers contributes 0.
        hashCode = (hashCode * 397) ^ (tiers != null ? tiers.GetHashCode() : 0);
        return hashCode;
      }
    }

    public bool Equals(AppLovinCfg other) {
      // object.Equals treats two null tiers as equal and otherwise defers to TieredAdNet's own
      // Equals.
      return shared.Equals(other.shared) && object.Equals(tiers, other.tiers);
    }

    public override bool Equals(object obj) {
      if (obj == null) return false;
      return obj is AppLovinCfg && Equals((AppLovinCfg) obj);
    }

    public static bool operator ==(AppLovinCfg left, AppLovinCfg right) {
      return left.Equals(right);
    }

    public static bool operator !=(AppLovinCfg left, AppLovinCfg right) {
      return !left.Equals(right);
    }
  }
}
