/*
 * Sends a referrer event when a referrer is present, and uses a flag to remember whether a
 * referrer report has succeeded.
 */
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Analytics {
  public static class TLPAnalyticsReportReferrer {
    /// <summary>
    /// Persisted boolean under this key, false until it is first set.
    /// </summary>
    public static readonly PrefVal<bool> referrerReported = PrefVal.player.boolean(
      "TLPAnalyticsReal_referrerReported", false
    );

    public static void report(LORVARELAnalytics backing, Ref<bool> referrerReported, Option<GoogleAnalytics.GAReferrer> referrerOpt) {
      foreach (var googleReferrer in referrerOpt) {
        var shouldReportReferrer = !referrerReported.value;
        // The event is sent on every call that has a referrer; the boolean only records whether it
        // was already reported.
        var evt = backing.report(new AE_Referrer(googleReferrer, shouldReportReferrer));
        if (shouldReportReferrer) {
          // Mark as reported only if event got sent successfully.
          evt.crunchyResult.strict.onComplete(success => {
            // A failed send leaves the flag false, so the next call with a referrer tries again.
            if (success) referrerReported.value = true;
          });
        }
      }
    }
  }
}
