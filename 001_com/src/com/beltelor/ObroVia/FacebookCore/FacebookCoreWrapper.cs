/*
 * Keeps one swappable global Facebook core wrapper, which starts as an implementation that does
 * nothing.
 */
namespace com.beltelor.ObroVia.FacebookCore {
  using com.beltelor.TLPLib.Functional;

  public static class FacebookCoreWrapper {
    /// <summary>
    /// Public and not readonly, so it can be replaced; until then activateApp returns None and both
    /// setters ignore their argument.
    /// </summary>
    public static IFacebookCoreWrapper instance = new FacebookCoreWrapperNoOp();
  }

  class FacebookCoreWrapperNoOp : IFacebookCoreWrapper {
    public Option<FacebokAnalytics> activateApp() { return Option<FacebokAnalytics>.None; }
    public void setIsDebugEnabled(bool enabled) { }
    public void setLimitEventAndDataUsage(bool limitEventUsage) { }
  }
}
