/*
 * Passes each event's Facebook data to the activated Facebook analytics at once and answers with
 * unit, since Facebook gives nothing back; the void stage form calls the same method.
 */
using com.beltelor.ObroVia.FacebookCore;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Analytics {
  public class LORVARELAnalyticsFacebookReporter :
    LORVARELAnalyticsPipelineStage<IFacebookEvent, Unit>, LORVARELAnalyticsPipelineStage<IFacebookEvent> {
    readonly FacebokAnalytics facebook;

    public LORVARELAnalyticsFacebookReporter(FacebokAnalytics facebook) {
      this.facebook = facebook;
    }

    public Unit report(IFacebookEvent data) {
      facebook.logEvent(data.facebookData);
      return F.unit;
    }

    void LORVARELAnalyticsPipelineStage<IFacebookEvent>.report(IFacebookEvent data) {
      report(data);
    }
  }
}
