/*
 * Forwards an event's name and string parameters to the Flurry agent and returns unit, so it fits
 * both the result-returning and the result-less stage interfaces.
 */
using System.Collections.Generic;
using com.beltelor.ObroVia.FlurryAnalytics.com.flurry.android;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Analytics {
  public class LORVARELAnalyticsFlurryReporter :
    LORVARELAnalyticsPipelineStage<IFlurryEvent, Unit>, LORVARELAnalyticsPipelineStage<IFlurryEvent> {
    private readonly IFlurryAgent flurryClient;

    public LORVARELAnalyticsFlurryReporter(IFlurryAgent flurryClient) {
      this.flurryClient = flurryClient;
    }

    public Unit report(IFlurryEvent data) {
      IDictionary<string, string> flurryParams = data.flurryParams();
      // An empty parameter dictionary takes the name-only overload, so no empty map is handed to
      // the agent.
      if (flurryParams.isEmpty()) {
        flurryClient.logEvent(data.eventName);
      }
      else {
        flurryClient.logEvent(data.eventName, flurryParams);
      }
      return F.unit;
    }

    void LORVARELAnalyticsPipelineStage<IFlurryEvent>.report(IFlurryEvent data) {
      report(data);
    }
  }
}
