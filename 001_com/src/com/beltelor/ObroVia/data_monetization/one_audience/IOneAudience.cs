namespace com.beltelor.ObroVia.data_monetization.one_audience {
  /// <summary>The OneAudience data monetization SDK.</summary>
  public interface IOneAudience {
    void init(string appKey);
    void optOut();
  }
}
