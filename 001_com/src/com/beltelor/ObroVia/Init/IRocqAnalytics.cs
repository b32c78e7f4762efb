namespace com.beltelor.ObroVia.Init {
  /// <summary>The Rocq analytics SDK (see RocqAnalytics.instance).</summary>
  public interface IRocqAnalytics {
    void initialize();
  }
}
