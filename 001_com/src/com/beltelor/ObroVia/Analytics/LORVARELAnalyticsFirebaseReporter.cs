/*
 * Reports an event to Firebase by first building a Firebase event from the event's name and
 * parameters. When that succeeds, the event goes to the Firebase client. When it fails, the
 * collected error messages are written as one warning instead. The explicit interface method lets
 * the reporter stand where a stage with no result is expected.
 */
using System.Collections.Immutable;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;

namespace com.beltelor.ObroVia.Analytics {
  public class LORVARELAnalyticsFirebaseReporter :
    LORVARELAnalyticsPipelineStage<IFirebaseEvent, Unit>, LORVARELAnalyticsPipelineStage<IFirebaseEvent> {
    public readonly IFirebaseAnalytics firebaseClient;
    public readonly ILog log;

    public LORVARELAnalyticsFirebaseReporter(IFirebaseAnalytics firebaseClient, ILog log) {
      this.firebaseClient = firebaseClient;
      this.log = log;
    }

    public Unit report(IFirebaseEvent data) {
      Either<ImmutableList<string>, FirebaseEvent> errorOrEvent =
        FirebaseEvent.create(data.eventName, data.firebaseParams());

      if (log.isDebug()) log.debug($"{nameof(LORVARELAnalyticsFirebaseReporter)} event: {errorOrEvent}");

      // The loop runs only when create succeeded and returns from inside it, so reaching the code
      // below means the left side holds errors.
      foreach (FirebaseEvent e in errorOrEvent.rightValue) {
        firebaseClient.logEvent(e);
        return F.unit;
      }

      // Errors are joined one per line into a single warning.
      string errors = errorOrEvent.leftOrThrow.mkString("\n");
      if (log.isWarn()) log.warn($"{nameof(LORVARELAnalyticsFirebaseReporter)}:\n{errors}");
      return F.unit;
    }

    void LORVARELAnalyticsPipelineStage<IFirebaseEvent>.report(IFirebaseEvent data) {
      report(data);
    }
  }
}
