/*
 * Builds the production analytics pipeline from the optional clients in the dependencies and sends
 * every event through one fan-out over them. A missing client leaves its channel as None. Google
 * Analytics gets an optional keep-alive stage and then a whitelist in front of it. Crunchy gets
 * the same optional keep-alive through the static crunchy helper, which the devel stack also
 * calls. Firebase, Flurry and Facebook reporters are used without wrappers.
 */
using System.Collections.Immutable;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.ObroVia.FacebookCore;
using com.beltelor.ObroVia.FlurryAnalytics.com.flurry.android;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;

namespace com.beltelor.ObroVia.Analytics {
  public class LORVARELAnalyticsStack : LORVARELAnalytics {
    public LORVARELAnalyticsStack(
      LORVARELAnalyticsDependencies deps, ILog log, Option<Duration> useKeepAlive, 
      Option<FacebokAnalytics> fbAnalytics, ITimeContext timeContext = null
    ) {
      // The parameter defaults to null, so it is passed through orDefault before any keep-alive
      // stage captures it; crunchy does the same.
      timeContext = timeContext.orDefault();

      Option<LORVARELAnalyticsPipelineStage<IConvertableToGA>> ga =
        deps.gaClient.map<LORVARELAnalyticsPipelineStage<IConvertableToGA>>(
          client => {
            var gaReporter = new LORVARELAnalyticsGAReporter(client);
            // The whitelist sits outside the keep-alive, so an event it drops never reaches the
            // keep-alive and does not postpone the GA keep-alive.
            return new LORVARELAnalyticsWhitelist<IConvertableToGA, Unit>(
              useKeepAlive.fold<LORVARELAnalyticsPipelineStage<IConvertableToGA, Unit>>(
                () => gaReporter,
                keepAlive => new LORVARELAnalyticsKeepAlive<IConvertableToGA, AE_GASessionKeepAlive, Unit>(
                  gaReporter, keepAlive, "ga", AE_GASessionKeepAlive.instance, log, timeContext
                )
              ),
              deps.settings.gaWhitelist,
              log
            );
          }
        );

      Option<LORVARELAnalyticsPipelineStage<IFirebaseEvent>> firebase =
        deps.firebaseAnalytics.map<LORVARELAnalyticsPipelineStage<IFirebaseEvent>>(a => new LORVARELAnalyticsFirebaseReporter(a, log));

      Option<LORVARELAnalyticsPipelineStage<IFlurryEvent>> flurry =
        deps.flurry.map<LORVARELAnalyticsPipelineStage<IFlurryEvent>>(a => new LORVARELAnalyticsFlurryReporter(a));

      // Crunchy keeps its result type, a lazy value holding a future of bool, while the other
      // channels are narrowed to stages with no result.
      Option<LORVARELAnalyticsPipelineStage<ICrunchyEvent, LazyVal<Future<bool>>>> crunchy_ =
        deps.crunchy.map(a => crunchy(a, useKeepAlive, log, timeContext));

      Option<LORVARELAnalyticsPipelineStage<IFacebookEvent>> facebook =
        fbAnalytics.map(a =>
          new LORVARELAnalyticsFacebookReporter(a)
            .upcast<LORVARELAnalyticsFacebookReporter, LORVARELAnalyticsPipelineStage<IFacebookEvent>>()
        );

      fanOut = new LORVARELAnalyticsFanOut(
        gaWithWhitelist: ga, crunchy: crunchy_, firebase: firebase, flurry: flurry, facebook: facebook
      );
    }

    /// <summary>
    /// Builds a Crunchy reporter, wrapped in a keep-alive that sends AE_CrunchySessionKeepAlive
    /// under the label "crunchy" when useKeepAlive holds a period. Each call creates a new reporter
    /// and, with keep-alive on, a new periodic job.
    /// </summary>
    public static LORVARELAnalyticsPipelineStage<ICrunchyEvent, LazyVal<Future<bool>>> crunchy(
      CrunchyParams crunchyParams,
      Option<Duration> useKeepAlive,
      ILog log,
      ITimeContext timeContext = null
    ) {
      timeContext = timeContext.orDefault();
      var crunchyReporter = new LORVARELAnalyticsCrunchyReporter(crunchyParams, log);
      return useKeepAlive.fold<LORVARELAnalyticsPipelineStage<ICrunchyEvent, LazyVal<Future<bool>>>>(
        crunchyReporter,
        keepAlive => new LORVARELAnalyticsKeepAlive<
          ICrunchyEvent, AE_CrunchySessionKeepAlive, LazyVal<Future<bool>>
        >(crunchyReporter, keepAlive, "crunchy", AE_CrunchySessionKeepAlive.instance, log, timeContext)
      );
    }

    private readonly LORVARELAnalyticsFanOut fanOut;

    public LORVARELAnalyticsReport report(IAnalyticsEvent data) => fanOut.report(data);
  }
}
