/*
 * Immutable value with one account id, three numeric placement ids, a banner refresh interval, top
 * and bottom banner sizes and a preload flag. The constructor stores every argument as given, with
 * no checks, and ToString lists the fields as name: value pairs.
 */
using com.beltelor.TLPLib.Data;   
using com.beltelor.TLPLib.Extensions;

namespace com.beltelor.ObroVia.Configuration {
  public struct InMobiCfg {
    public readonly string accountId;
    /// <summary>
    /// Placement ids are long, unlike the string ids most other configs here use, so callers must
    /// pass numbers.
    /// </summary>
    public readonly long bannerPlacementId;
    public readonly long interstitialPlacementId;
    public readonly long rewardedPlacementId;
    public readonly int bannerRefreshInterval;
    public readonly Size topBannerSize, bottomBannerSize;
    public readonly bool preloadBanner;

    public InMobiCfg(string accountId, long bannerPlacementId, long interstitialPlacementId, 
      long rewardedPlacementId, int bannerRefreshInterval, Size topBannerSize, 
      Size bottomBannerSize, bool preloadBanner
    ) {
      this.accountId = accountId;
      this.bannerPlacementId = bannerPlacementId;
      this.interstitialPlacementId = interstitialPlacementId;
      this.rewardedPlacementId = rewardedPlacementId;
      this.bannerRefreshInterval = bannerRefreshInterval;
      this.topBannerSize = topBannerSize;
      this.bottomBannerSize = bottomBannerSize;
      this.preloadBanner = preloadBanner;
    }

    public override string ToString() {
      // Field order here differs from constructor order, and the two sizes print through Size's
      // own ToString.
      return "InMobiCfg[" + $"{nameof(this.accountId)}: {this.accountId}, " + $"{nameof(this.topBannerSize)}: {this.topBannerSize}, " + $"{nameof(this.bottomBannerSize)}: {this.bottomBannerSize}, " + $"{nameof(this.bannerPlacementId)}: {this.bannerPlacementId}, " + $"{nameof(this.bannerRefreshInterval)}: {this.bannerRefreshInterval}, " + $"{nameof(this.interstitialPlacementId)}: {this.interstitialPlacementId}, " + $"{nameof(this.rewardedPlacementId)}: {this.rewardedPlacementId}" + "]";
    }
  }
}
