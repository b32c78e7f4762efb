/*
 * Immutable value with banner and interstitial app ids, a banner refresh interval, optional
 * keywords, an orientation flag, an interstitial skip mode and a banner preload flag. The
 * constructor takes skipMode before preloadBanner, the reverse of field order, so positional calls
 * must follow the constructor's list.
 */
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Extensions;

namespace com.beltelor.ObroVia.Configuration {
  public struct InneractiveCfg {
    public readonly string bannerAppId;
    public readonly string interstitialAppId;
    public readonly int bannerRefreshInterval;
    /// <summary>
    /// Wrapped in Option so absence is part of the value, and ToString prints it through Option's
    /// own ToString.
    /// </summary>
    public readonly Option<string> keywords;
    public readonly bool isPortrait;
    public readonly bool preloadBanner;
    public readonly InneractiveInterstitialSkip.Mode skipMode;

    public InneractiveCfg(string bannerAppId, string interstitialAppId, 
      int bannerRefreshInterval, Option<string> keywords, 
      bool isPortrait, InneractiveInterstitialSkip.Mode skipMode, 
      bool preloadBanner
    ) {
      this.bannerAppId = bannerAppId;
      this.interstitialAppId = interstitialAppId;
      this.bannerRefreshInterval = bannerRefreshInterval;
      this.keywords = keywords;
      this.isPortrait = isPortrait;
      this.skipMode = skipMode;
      this.preloadBanner = preloadBanner;
    }

    /// <summary>
    /// Members get the default enum numbers: MALE is 0 and FEMALE is 1.
    /// </summary>
    public enum Gender {
      MALE, FEMALE
    }

    public override string ToString() {
      return "InneractiveCfg[" + $"{nameof(this.bannerAppId)}: {this.bannerAppId}, " + $"{nameof(this.interstitialAppId)}: {this.interstitialAppId}, " + $"{nameof(this.bannerRefreshInterval)}: {this.bannerRefreshInterval}, " + $"{nameof(this.keywords)}: {this.keywords}, " + $"{nameof(this.isPortrait)}: {this.isPortrait}, " + $"{nameof(this.skipMode)}: {this.skipMode}, " + $"{nameof(this.preloadBanner)}: {this.preloadBanner}" + "]";
    }
  }
}
