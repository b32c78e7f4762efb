using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Analytics {
  /// <summary>Takes the game's analytics events and hands them to every service set up.</summary>
  public interface LORVARELAnalytics {
    LORVARELAnalyticsReport report(IAnalyticsEvent data);
  }

  /// <summary>
  /// What became of one report. crunchyResult completes with true once Crunchy accepted the event,
  /// false when it did not or when Crunchy is not set up.
  /// </summary>
  public class LORVARELAnalyticsReport {
    public readonly LazyVal<Future<bool>> crunchyResult;

    public LORVARELAnalyticsReport(LazyVal<Future<bool>> crunchyResult) {
      this.crunchyResult = crunchyResult;
    }

    public override string ToString() => $"{nameof(LORVARELAnalyticsReport)}({crunchyResult})";
  }

  /// <summary>One stage of the reporting pipeline for events of type A.</summary>
  public interface LORVARELAnalyticsPipelineStage<in A> {
    void report(A data);
  }

  /// <summary>A pipeline stage that also gives back what the service answered.</summary>
  public interface LORVARELAnalyticsPipelineStage<in A, out R> {
    R report(A data);
  }
}
