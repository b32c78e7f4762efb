/*
 * Builds a keep-alive stage on top of a pipeline stage, using a default time context when none is
 * given.
 */
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Logger;

namespace com.beltelor.ObroVia.Analytics {
  public static class TLPAnalyticsKeepAlive{
    public static LORVARELAnalyticsKeepAlive<A, KeepAliveEvt, R>
    a<A, KeepAliveEvt, R>(
      LORVARELAnalyticsPipelineStage<A, R> backing,
      Duration keepAlivePeriod, string forService, KeepAliveEvt keepAliveEvt, ILog log,
      ITimeContext timeContext = null)
    where A : IAnalyticsEvent where KeepAliveEvt : AE_SessionKeepAlive, A
      => new LORVARELAnalyticsKeepAlive<A, KeepAliveEvt, R>(
        backing, keepAlivePeriod, forService, keepAliveEvt, log, timeContext.orDefault());
  }
}
