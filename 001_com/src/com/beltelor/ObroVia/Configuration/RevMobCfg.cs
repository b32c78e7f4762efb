/*
 * Immutable value with an app id, three placement ids and the banner's width and height as
 * percentages. The constructor copies each argument as given, and ToString prints the app and
 * placement ids.
 */
using com.beltelor.TLPLib.Extensions;

namespace com.beltelor.ObroVia.Configuration {
  public struct RevMobCfg {
    public readonly string appId;
    public readonly string bannerPlacementId;
    public readonly string interstitialPlacementId;
    public readonly string rewardedPlacementId;
    /// <summary>
    /// Floats are stored unchecked, so values outside any percentage range pass through, and this
    /// type does not settle whether 50 or 0.5 means half.
    /// </summary>
    public readonly float bannerWidthPercentage;
    public readonly float bannerHeightPercentage;

    public RevMobCfg(
      string appId, string bannerPlacementId, string interstitialPlacementId, 
      string rewardedPlacementId, float bannerWidthPercentage, float bannerHeightPercentage
    ) {
      this.appId = appId;
      this.bannerPlacementId = bannerPlacementId;
      this.interstitialPlacementId = interstitialPlacementId;
      this.rewardedPlacementId = rewardedPlacementId;
      this.bannerWidthPercentage = bannerWidthPercentage;
      this.bannerHeightPercentage = bannerHeightPercentage;
    }

    public override string ToString() {
      return "RevMobCfg[" + $"{nameof(this.appId)}: {this.appId}, " + $"{nameof(this.bannerPlacementId)}: {this.bannerPlacementId}, " + $"{nameof(this.interstitialPlacementId)}: {this.interstitialPlacementId}, " + $"{nameof(this.rewardedPlacementId)}: {this.rewardedPlacementId} " + "]";
    }
  }
}
