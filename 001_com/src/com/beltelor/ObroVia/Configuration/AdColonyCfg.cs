/*
 * Immutable value holding an app id plus interstitial and rewarded zone ids, rendered by ToString
 * as name: value pairs.
 */
namespace com.beltelor.ObroVia.Configuration {
  public struct AdColonyCfg {
    public readonly string appId;
    public readonly string interstitialZoneId;
    public readonly string rewardedZoneId;

    public AdColonyCfg(string appId, string interstitialZoneId, string rewardedZoneId) {
      this.appId = appId;
      this.interstitialZoneId = interstitialZoneId;
      this.rewardedZoneId = rewardedZoneId;
    }

    public override string ToString() {
      // Null fields show as empty text, since interpolation formats null as an empty string.
      return "AdColonyCfg[" + $"{nameof(this.appId)}: {this.appId}, " + $"{nameof(this.interstitialZoneId)}: {this.interstitialZoneId}, " + $"{nameof(this.rewardedZoneId)}: {this.rewardedZoneId}" + "]";
    }
  }
}
