/*
 * Holds the Flurry API key, set once in the constructor and read-only afterwards.
 */
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.FlurryAnalytics {
  public class FlurryAnalyticsBakedData {
    public readonly string apiKey;

    public FlurryAnalyticsBakedData(string apiKey) { this.apiKey = apiKey; }
  }
}
