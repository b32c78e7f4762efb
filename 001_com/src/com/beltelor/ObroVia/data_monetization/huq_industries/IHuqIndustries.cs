namespace com.beltelor.ObroVia.data_monetization.huq_industries {
  /// <summary>The Huq Industries data monetization SDK.</summary>
  public interface IHuqIndustries {
  }
}
