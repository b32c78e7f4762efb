namespace com.beltelor.ObroVia.data_monetization.skydeo {
  /// <summary>The campaign Skydeo is started with (see ISkydeo.init).</summary>
  public class SkydeoBakedData {
    public readonly string campaignCode;
    public readonly string campaignSecret;

    public SkydeoBakedData(string campaignCode, string campaignSecret) {
      this.campaignCode = campaignCode;
      this.campaignSecret = campaignSecret;
    }
  }
}
