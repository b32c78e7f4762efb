/*
 * Immutable value grouping three placement keys, an ad server URL, a banner refresh interval and
 * two audience flags for one ad network. The constructor copies each argument unchanged, and
 * ToString joins every field as name: value pairs for logging.
 */
using com.beltelor.TLPLib.Extensions;   

namespace com.beltelor.ObroVia.Configuration {
  public struct EpomCfg {
    public readonly string bannerPlacementKey;
    public readonly string interstitialPlacementKey;
    public readonly string rewardedPlacementKey;
    public readonly string adServerUrl;
    /// <summary>
    /// Stored as passed: zero or negative values are not rejected here.
    /// </summary>
    public readonly int bannerRefreshIntervalInSeconds;
    public readonly bool isChildrenDirected;
    public readonly bool isFamilyDirected;

    public EpomCfg(
      string bannerPlacementKey, string interstitialPlacementKey, string rewardedPlacementKey,
      string adServerUrl, int bannerRefreshIntervalInSeconds, bool isChildrenDirected, bool isFamilyDirected
    ) {
      this.bannerPlacementKey = bannerPlacementKey;
      this.interstitialPlacementKey = interstitialPlacementKey;
      this.rewardedPlacementKey = rewardedPlacementKey;
      this.adServerUrl = adServerUrl;
      this.bannerRefreshIntervalInSeconds = bannerRefreshIntervalInSeconds;
      this.isChildrenDirected = isChildrenDirected;
      this.isFamilyDirected = isFamilyDirected;
    }

    public override string ToString() {
      // Booleans print as True or False, and an interval of 30 shows as
      // bannerRefreshIntervalInSeconds: 30.
      return "EpomCfg[" + $"{nameof(this.bannerPlacementKey)}: {this.bannerPlacementKey}, " + $"{nameof(this.interstitialPlacementKey)}: {this.interstitialPlacementKey}, " + $"{nameof(this.rewardedPlacementKey)}: {this.rewardedPlacementKey}, " + $"{nameof(this.adServerUrl)}: {this.adServerUrl}, " + $"{nameof(this.bannerRefreshIntervalInSeconds)}: {this.bannerRefreshIntervalInSeconds}, " + $"{nameof(this.isChildrenDirected)}: {this.isChildrenDirected}, " + $"{nameof(this.isFamilyDirected)}: {this.isFamilyDirected}, " + "]";
    }
  }
}
