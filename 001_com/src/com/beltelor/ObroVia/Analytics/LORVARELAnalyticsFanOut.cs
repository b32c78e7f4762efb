/*
 * Routes one event to each configured service by type-testing it against that service's event
 * interface, so one event object can reach several services. A stage that is None, or an event
 * lacking the interface, is skipped. Only Crunchy's answer travels back, inside the returned
 * report.
 */
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Analytics {
  /// <summary>
  /// Gives each event to every service whose event interface it implements. A service that is
  /// None is not set up and gets nothing.
  /// </summary>
  public class LORVARELAnalyticsFanOut {
    /// <summary>
    /// Shared answer, already completed with false, used when Crunchy is not set up or the event is
    /// not a Crunchy event.
    /// </summary>
    static readonly LazyVal<Future<bool>> crunchyNotSent = F.lazyLift(Future.successful(false));

    readonly Option<LORVARELAnalyticsPipelineStage<IConvertableToGA>> gaWithWhitelist;
    readonly Option<LORVARELAnalyticsPipelineStage<ICrunchyEvent, LazyVal<Future<bool>>>> crunchy;
    readonly Option<LORVARELAnalyticsPipelineStage<IFirebaseEvent>> firebase;
    readonly Option<LORVARELAnalyticsPipelineStage<IFlurryEvent>> flurry;
    readonly Option<LORVARELAnalyticsPipelineStage<IFacebookEvent>> facebook;

    public LORVARELAnalyticsFanOut(
      Option<LORVARELAnalyticsPipelineStage<IConvertableToGA>> gaWithWhitelist,
      Option<LORVARELAnalyticsPipelineStage<ICrunchyEvent, LazyVal<Future<bool>>>> crunchy,
      Option<LORVARELAnalyticsPipelineStage<IFirebaseEvent>> firebase,
      Option<LORVARELAnalyticsPipelineStage<IFlurryEvent>> flurry,
      Option<LORVARELAnalyticsPipelineStage<IFacebookEvent>> facebook
    ) {
      this.gaWithWhitelist = gaWithWhitelist;
      this.crunchy = crunchy;
      this.firebase = firebase;
      this.flurry = flurry;
      this.facebook = facebook;
    }

    public LORVARELAnalyticsReport report(IAnalyticsEvent data) {
      // F.opt of a failed as-cast is None, so the inner loop runs only when the event implements
      // the interface.
      foreach (var stage in gaWithWhitelist)
        foreach (var evt in F.opt(data as IConvertableToGA)) stage.report(evt);
      foreach (var stage in firebase)
        foreach (var evt in F.opt(data as IFirebaseEvent)) stage.report(evt);
      foreach (var stage in flurry)
        foreach (var evt in F.opt(data as IFlurryEvent)) stage.report(evt);
      foreach (var stage in facebook)
        foreach (var evt in F.opt(data as IFacebookEvent)) stage.report(evt);

      // Crunchy is handled last, and only its result replaces this default.
      var crunchyResult = crunchyNotSent;
      foreach (var stage in crunchy)
        foreach (var evt in F.opt(data as ICrunchyEvent)) crunchyResult = stage.report(evt);
      return new LORVARELAnalyticsReport(crunchyResult);
    }
  }
}
