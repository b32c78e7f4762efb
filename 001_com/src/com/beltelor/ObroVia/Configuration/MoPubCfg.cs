/*
 * Immutable value pairing each ad kind, banner, interstitial and rewarded, with a second id for
 * tablets, plus one preload flag covering banners. The constructor takes the ids in pairs, default
 * id then tablet id, and stores them without checks.
 */
namespace com.beltelor.ObroVia.Configuration {
  public struct MoPubCfg {
    public readonly string bannerAdId;
    public readonly string tabletBannerAdId;
    public readonly string interstitialAdId;
    public readonly string tabletInterstitialAdId;
    public readonly string rewardedAdId;
    public readonly string tabletRewardedAdId;
    /// <summary>
    /// One flag serves both banner ids, with no separate tablet setting.
    /// </summary>
    public readonly bool preloadBanners;

    public MoPubCfg(
      string bannerAdId, string tabletBannerAdId, string interstitialAdId, 
      string tabletInterstitialAdId, string rewardedAdId, string tabletRewardedAdId, 
      bool preloadBanners
    ) {
      this.bannerAdId = bannerAdId;
      this.tabletBannerAdId = tabletBannerAdId;
      this.interstitialAdId = interstitialAdId;
      this.tabletInterstitialAdId = tabletInterstitialAdId;
      this.rewardedAdId = rewardedAdId;
      this.tabletRewardedAdId = tabletRewardedAdId;
      this.preloadBanners = preloadBanners;
    }

    public override string ToString() {
      return "MoPubCfg[" + $"{nameof(this.bannerAdId)}: {this.bannerAdId}, " + $"{nameof(this.tabletBannerAdId)}: {this.tabletBannerAdId}, " + $"{nameof(this.interstitialAdId)}: {this.interstitialAdId}, " + $"{nameof(this.tabletInterstitialAdId)}: {this.tabletInterstitialAdId}, " + $"{nameof(this.preloadBanners)}: {this.preloadBanners}" + "]";
    }
  }
}
