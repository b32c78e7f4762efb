using System.Collections.Generic;

namespace com.beltelor.ObroVia.FlurryAnalytics.com.flurry.android {
  /// <summary>The Flurry agent's event logging, named as in its Android SDK.</summary>
  public interface IFlurryAgent {
    void logEvent(string eventName);
    void logEvent(string eventName, IEnumerable<KeyValuePair<string, string>> parameters);
  }
}
