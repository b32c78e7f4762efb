using com.beltelor.ObroVia.Analytics;

namespace com.beltelor.ObroVia.FacebookCore {
  /// <summary>Facebook app events of an activated app (see IFacebookCoreWrapper.activateApp).</summary>
  public interface FacebokAnalytics {
    /// <summary>Logs FacebookData as an app event and FacebookPurchaseData as a purchase.</summary>
    void logEvent(IFacebookData data);
  }
}
