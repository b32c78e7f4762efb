using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.FacebookCore {
  /// <summary>The Facebook core SDK as the game uses it.</summary>
  public interface IFacebookCoreWrapper {
    /// <summary>None when the SDK is not available, so no events go to Facebook.</summary>
    Option<FacebokAnalytics> activateApp();
    void setIsDebugEnabled(bool enabled);
    void setLimitEventAndDataUsage(bool limitEventUsage);
  }
}
