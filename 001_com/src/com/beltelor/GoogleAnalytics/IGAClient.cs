using com.beltelor.GoogleAnalytics.Implementations;

namespace com.beltelor.GoogleAnalytics {
  /// <summary>Sends hits to Google Analytics; the method names follow its hit types.</summary>
  public interface IGAClient {
    void Event(GAEvent data);
    void AppView(GAAppView data);
    void Item(GAItem data);
    void Timing(GATiming data);
  }

  public static class IGAClientExts {
    /// <summary>Hits that carry no referrer of their own are sent with the given one.</summary>
    public static IGAClient withDefaultReferrer(this IGAClient client, GAReferrer referrer) =>
      new DefaultReferrerWrapper(client, referrer);
  }
}
