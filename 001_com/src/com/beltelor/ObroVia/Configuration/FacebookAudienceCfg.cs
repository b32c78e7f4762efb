/*
 * Immutable value type with the Facebook Audience Network placement ids for banner, interstitial
 * and rewarded ads, a banner size choice and a children-directed flag. Equals compares all five
 * fields, and GetHashCode mixes the same five with the 397-multiply-and-xor pattern. The operators
 * and Equals(object) call the typed Equals.
 */
using System;

namespace com.beltelor.ObroVia.Configuration {
  public struct FacebookAudienceCfg : IEquatable<FacebookAudienceCfg> {
    public readonly string bannerPlacementId;
    public readonly string interstitialPlacementId;
    public readonly string rewardedPlacementId;
    public readonly BannerSize bannerSize;
    public readonly bool isChildrenDirected;

    /// <summary>
    /// Backed by byte, and GetHashCode casts to that byte, so the members count as 0, 1 and 2 in
    /// declaration order.
    /// </summary>
    public enum BannerSize : byte {
      BANNER_320_50,
      BANNER_320_90,
      BANNER_300_250,
    }

    public FacebookAudienceCfg(
      string bannerPlacementId, string interstitialPlacementId, string rewardedPlacementId,
      BannerSize bannerSize, bool isChildrenDirected
    ) {
      this.bannerPlacementId = bannerPlacementId;
      this.interstitialPlacementId = interstitialPlacementId;
      this.rewardedPlacementId = rewardedPlacementId;
      this.bannerSize = bannerSize;
      this.isChildrenDirected = isChildrenDirected;
    }

    /// <summary>
    /// Concatenation prints null ids as empty text and the enum by its member name.
    /// </summary>
    public override string ToString() {
      return
        "FacebookAudienceCfg(bannerPlacementId: " + bannerPlacementId +
        ", interstitialPlacementId: " + interstitialPlacementId +
        ", rewardedPlacementId: " + rewardedPlacementId +
        ", bannerSize: " + bannerSize +
        ", isChildrenDirected: " + isChildrenDirected + ")";
    }

    public override int GetHashCode() {
      unchecked {
        var hashCode = bannerPlacementId != null ? bannerPlacementId.GetHashCode() : 0;
        hashCode = (hashCode * 397) ^ (interstitialPlacementId != null ? interstitialPlacementId.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (rewardedPlacementId != null ? rewardedPlacementId.GetHashCode() : 0);
        // Worked example: with all three ids null, BANNER_300_250 (byte 2) and isChildrenDirected
        // true, the hash goes 0, 0, 0, then 2, then 2*397=794 xor 1 (the hash of true) = 795.
        hashCode = (hashCode * 397) ^ (byte) bannerSize;
        hashCode = (hashCode * 397) ^ isChildrenDirected.GetHashCode();
        return hashCode;
      }
    }

    public bool Equals(FacebookAudienceCfg other) {
      return
        string.Equals(bannerPlacementId, other.bannerPlacementId)
        && string.Equals(interstitialPlacementId, other.interstitialPlacementId)
        && string.Equals(rewardedPlacementId, other.rewardedPlacementId)
        && bannerSize == other.bannerSize
        && isChildrenDirected.Equals(other.isChildrenDirected);
    }

    public override bool Equals(object obj) {
      if (obj == null) return false;
      // Null and objects of other types give false.
      return obj is FacebookAudienceCfg && Equals((FacebookAudienceCfg) obj);
    }

    public static bool operator ==(FacebookAudienceCfg left, FacebookAudienceCfg right) {
      return left.Equals(right);
    }

    public static bool operator !=(FacebookAudienceCfg left, FacebookAudienceCfg right) {
      return !left.Equals(right);
    }
  }
}
