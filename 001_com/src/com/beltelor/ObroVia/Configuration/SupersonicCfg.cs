/*
 * Immutable holder for a Supersonic app key and the incentivized and video names, printed by
 * ToString.
 */
namespace com.beltelor.ObroVia.Configuration {
  public struct SupersonicCfg {
    public readonly string appKey;
    public readonly string incentivizedName;
    public readonly string videoName;

    public SupersonicCfg(string appKey, string incentivizedName, string videoName) {
      this.appKey = appKey;
      this.incentivizedName = incentivizedName;
      this.videoName = videoName;
    }

    public override string ToString() {
      // string.Format prints null fields as empty text.
      return string.Format(
        "SupersonicCfg[appKey: {0}, incentivizedName: {1}, videoName: {2}]",
        appKey, incentivizedName, videoName
      );
    }
  }
}
