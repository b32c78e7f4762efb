namespace com.beltelor.ObroVia.data_monetization.skydeo {
  /// <summary>The Skydeo data monetization SDK.</summary>
  public interface ISkydeo {
    void init(string campaignCode, string campaignSecret);
  }
}
