/*
 * Builds a whitelist stage around a pipeline stage from a set of allowed names that can change
 * over time.
 */
using System.Collections.Immutable;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Logger;

namespace com.beltelor.ObroVia.Analytics {
  public static class TLPAnalyticsWhitelist {
    public static LORVARELAnalyticsWhitelist<A, R>
    a<A, R>(
      LORVARELAnalyticsPipelineStage<A, R> backing,
      Val<ImmutableHashSet<string>> whitelist, ILog log
    ) where A : IAnalyticsEvent
      => new LORVARELAnalyticsWhitelist<A, R>(backing, whitelist, log);
  }
}
