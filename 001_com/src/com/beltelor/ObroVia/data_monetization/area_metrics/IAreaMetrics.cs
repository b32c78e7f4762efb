/*
 * The SDK is either started with its data and the player's age, when known, or opted out.
 */
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.data_monetization.area_metrics {
  /// <summary>The AreaMetrics data monetization SDK.</summary>
  public interface IAreaMetrics {
    void init(AreaMetricsData data, Option<Age> userAgeOpt);
    void optOut();
  }
}
