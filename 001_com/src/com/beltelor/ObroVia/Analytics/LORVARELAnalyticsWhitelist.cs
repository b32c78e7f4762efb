/*
 * Filters events by name before passing them to a backing stage. Events that carry a name are
 * forwarded only when that name is in the whitelist, and events without a name always pass. The
 * result is wrapped in Option, with None meaning the event was dropped.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;

namespace com.beltelor.ObroVia.Analytics {
  public class LORVARELAnalyticsWhitelist<A, R> :
    LORVARELAnalyticsPipelineStage<A, Option<R>>, LORVARELAnalyticsPipelineStage<A> where A : IAnalyticsEvent {
    /// <summary>
    /// Read through value on each report rather than copied at construction.
    /// </summary>
    public readonly Val<ImmutableHashSet<string>> whitelist;
    public readonly LORVARELAnalyticsPipelineStage<A, R> backing;
    public readonly ILog log;

    /// <summary>
    /// Type name of A, used only in the verbose message for dropped events.
    /// </summary>
    public readonly string aTypeName;

    public LORVARELAnalyticsWhitelist(
      LORVARELAnalyticsPipelineStage<A, R> backing, Val<ImmutableHashSet<string>> whitelist, ILog log
    ) {
      this.backing = backing;
      this.whitelist = whitelist;
      this.log = log;
      aTypeName = typeof(A).Name;
    }

    public Option<R> report(A data) {
      foreach (INamedAnalyticsEvent e in F.opt(data as INamedAnalyticsEvent)) {
        // Example: with whitelist {"level_start"}, an event named "shop_open" returns None and
        // never reaches backing, while "level_start" gives Some of backing's result.
        if (!isWhitelisted(whitelist.value, e.eventName)) return Option<R>.None;
        return backing.report(data).some();
      }
      return backing.report(data).some();
    }

    private bool isWhitelisted(ICollection<string> whitelist, string eventName) {
      if (whitelist.Contains(eventName)) return true;

      if (log.isVerbose()) log.verbose($"Ignoring analytics event '{eventName}' because it is not {aTypeName} whitelisted.");
      return false;
    }

    void LORVARELAnalyticsPipelineStage<A>.report(A data) {
      report(data);
    }
  }
}
