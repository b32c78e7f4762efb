/*
 * Holds three ad unit ids, for banner, interstitial and incentivized ads, set once in the
 * constructor and printed by ToString.
 */
namespace com.beltelor.ObroVia.Configuration {
  /// <summary>
  /// A class rather than a struct, so references to it can be null and are shared instead of
  /// copied.
  /// </summary>
  public class AppNextCfg {
    public readonly string bannerId;
    public readonly string interstitialId;
    public readonly string incentivizedId;

    public AppNextCfg(string bannerId, string interstitialId, string incentivizedId) {
      this.bannerId = bannerId;
      this.interstitialId = interstitialId;
      this.incentivizedId = incentivizedId;
    }

    public override string ToString() {
      return "AppNextCfg[" + $"{nameof(this.bannerId)}: {this.bannerId}, " + $"{nameof(this.interstitialId)}: {this.interstitialId}, " + $"{nameof(this.incentivizedId)}: {this.incentivizedId}" + "]";
    }
  }
}
