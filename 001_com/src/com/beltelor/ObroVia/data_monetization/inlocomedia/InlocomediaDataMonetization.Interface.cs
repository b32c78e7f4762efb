namespace com.beltelor.ObroVia.data_monetization.inlocomedia {
  /// <summary>The In Loco Media data monetization SDK (see InlocoMediaDataMonetization.instance).</summary>
  public interface InlocomediaDataMonetization {
    void init(string appKey, bool agreedOnDataMonetization);
  }
}
