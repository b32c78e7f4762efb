/*
 * Hands each event to the Google Analytics client through the event's own submit method; the event
 * decides what is sent, and the reporter only returns unit.
 */
using com.beltelor.GoogleAnalytics;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Analytics {
  public class LORVARELAnalyticsGAReporter :
    LORVARELAnalyticsPipelineStage<IConvertableToGA, Unit>, LORVARELAnalyticsPipelineStage<IConvertableToGA> {
    public readonly IGAClient gaClient;

    public LORVARELAnalyticsGAReporter(IGAClient gaClient) {
      this.gaClient = gaClient;
    }

    void LORVARELAnalyticsPipelineStage<IConvertableToGA>.report(IConvertableToGA data) {
      report(data);
    }

    public Unit report(IConvertableToGA data) {
      data.submit(gaClient);
      return F.unit;
    }
  }
}
