/*
 * Wraps another pipeline stage and, every keepAlivePeriod, reports a fixed keep-alive event
 * through it while no real event passes. Each real report stops the running periodic job and
 * starts a new one, so a keep-alive fires only after a full period of silence. The first job
 * starts in the constructor, not on the first report.
 */
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Logger;

namespace com.beltelor.ObroVia.Analytics {
  public class LORVARELAnalyticsKeepAlive<A, KeepAliveEvt, R> :
    LORVARELAnalyticsPipelineStage<A, R>, LORVARELAnalyticsPipelineStage<A>
    where A : IAnalyticsEvent where KeepAliveEvt : AE_SessionKeepAlive, A  {
    public readonly LORVARELAnalyticsPipelineStage<A, R> backing;
    public readonly Duration keepAlivePeriod;
    public readonly string forService;
    public readonly ILog log;
    public readonly ITimeContext timeContext;
    public readonly KeepAliveEvt keepAliveEvt;

    /// <summary>
    /// The current periodic job; it is replaced on every report, so only one is meant to run at a
    /// time.
    /// </summary>
    private Coroutine keepAliveCoroutine;

    public LORVARELAnalyticsKeepAlive(
      LORVARELAnalyticsPipelineStage<A, R> backing,
      Duration keepAlivePeriod,
      string forService,
      KeepAliveEvt keepAliveEvt,
      ILog log,
      ITimeContext timeContext
    ) {
      this.backing = backing;
      this.keepAlivePeriod = keepAlivePeriod;
      this.forService = forService;
      this.log = log;
      this.keepAliveEvt = keepAliveEvt;
      this.timeContext = timeContext;

      keepAliveCoroutine = createKeepAliveCoroutine();
    }

    public R report(A data) {
      // Example: with a 30 s period and events at 0 s and 20 s, the next keep-alive comes at 50 s.
      updateKeepAlive();
      return backing.report(data);
    }

    private void updateKeepAlive() {
      // Stopping first matters: without it each report would leave another periodic job running,
      // multiplying keep-alives.
      keepAliveCoroutine.stop();
      keepAliveCoroutine = createKeepAliveCoroutine();
    }

    private Coroutine createKeepAliveCoroutine() =>
      timeContext.every(
        keepAlivePeriod, delegate {
          if (log.isVerbose())
            log.verbose($"Dispatching analytics keep alive to {forService}");
          // The keep-alive goes straight to backing, not through report, so it does not reset its
          // own timer.
          backing.report(keepAliveEvt);
          return true;
        },
        $"Analytics keep alive for {forService}"
      );

    void LORVARELAnalyticsPipelineStage<A>.report(A data) {
      report(data);
    }
  }
}
