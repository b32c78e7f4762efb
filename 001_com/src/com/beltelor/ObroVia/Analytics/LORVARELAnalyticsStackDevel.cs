/*
 * Logs each event at debug level and reports success without using the production channels. Only
 * Crunchy events are sent on, and only when Crunchy parameters were given. In that case they go
 * through a Crunchy stage built with the default keep-alive.
 */
using System.Collections.Immutable;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;

namespace com.beltelor.ObroVia.Analytics {
  public class LORVARELAnalyticsStackDevel : LORVARELAnalytics {
    /// <summary>
    /// One shared report whose lazy future is already completed with true; it is returned for every
    /// event, whatever the Crunchy stage yields.
    /// </summary>
    private static readonly LORVARELAnalyticsReport reported =
      new LORVARELAnalyticsReport(F.lazyLift(Future.successful(true)));

    private readonly ILog log;
    private readonly Option<LORVARELAnalyticsPipelineStage<ICrunchyEvent, LazyVal<Future<bool>>>> customCrunchy;
    
    public LORVARELAnalyticsStackDevel(Option<CrunchyParams> crunchyParams, ILog log) {
      this.log = log;
      customCrunchy = crunchyParams.map(p =>
        LORVARELAnalyticsStack.crunchy(p, ObroViaAnalytics.DEFAULT_KEEP_ALIVE.some(), log)
      );
    }
    
    public LORVARELAnalyticsReport report(IAnalyticsEvent data) {
      if (log.isDebug()) log.debug($"{nameof(LORVARELAnalyticsStackDevel)}: {data}");
      foreach (LORVARELAnalyticsPipelineStage<ICrunchyEvent, LazyVal<Future<bool>>> c in customCrunchy) {
        // data as ICrunchyEvent is null for other event types, and those are not reported.
        foreach (ICrunchyEvent f in F.opt(data as ICrunchyEvent)) c.report(f);
      }

      return reported;
    }
  }
}
