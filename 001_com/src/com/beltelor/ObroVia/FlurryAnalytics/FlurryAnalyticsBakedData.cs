using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.ObroVia.FlurryAnalytics {
  public class FlurryAnalyticsBakedData {
    public readonly string apiKey;

    public FlurryAnalyticsBakedData(string apiKey) { this.apiKey = apiKey; }
  }
}
