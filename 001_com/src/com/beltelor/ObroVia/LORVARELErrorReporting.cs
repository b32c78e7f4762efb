/*
 * Registers a default Sentry error reporter for each entry in LORVARELSettings.errorReportingData,
 * all inside the static constructor, so the work happens once per app run. Each reporter is given
 * the analytics client id and segment as user data, the entry's tags plus a GameVariant tag, and
 * its extras. In the editor the reporter comes from SentryAPI.createLogOnError; on a device the
 * Android Sentry instance is used when present, else the REST reporter.
 */
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Logger.Reporting;
using static com.beltelor.TLPLib.Logger.Reporting.SentryAPI;
using com.beltelor.ObroVia.Vendor.SentryAndroid;
using com.beltelor.TLPLib.Extensions;
using static com.beltelor.TLPLib.Logger.Reporting.SentryAPI.ExtraData;
using UnityEngine;

namespace com.beltelor.ObroVia {
  public static class LORVARELErrorReporting {
    /// <summary>
    /// Empty on purpose: calling it forces the static constructor below to run.
    /// </summary>
    public static void init() {}

    static LORVARELErrorReporting() {
      // If errorReportingData yields nothing, no reporter is registered.
      foreach (var eData in LORVARELSettings.errorReportingData) {
        { // Register sentry error reporter
          var userData = new UserInterface(
            data: new These<UserInterface.Id, UserInterface.IpAddress>(
              new UserInterface.Id(ObroViaAnalytics.clientId.value)
            ), optUsername: F.none_, optEmail: F.none_,
            other: new System.Collections.Generic.Dictionary<string, string> {
              {"ObroViaSegment", ObroViaAnalytics.segment.value.ToString()}
            }
          );

          var extraData = new ExtraData(
            tags => {
              eData.addTags(tags);
              // Builds without a variant name get the literal "empty_string" tag value.
              tags("GameVariant", GeneratedBuildInfo.gameVariantName.getOrElse("empty_string"));
            },
            eData.addExtras
          );

          var sendData = new SendOnErrorData(
            eData.appInfo, extraData, 
            userData.some(),
            SentryAPI.staticTags(eData.appInfo), SentryAPI.staticExtras
          );

          ErrorReporter.registerDefault(
            // here unity editor can't spoof WWW requests
            Application.isEditor
            ? SentryAPI.createLogOnError(sendData, eData.sentryDsn) 
            : SentryAndroidAPI.instance.fold(
              () => SentryRESTAPI.createSendOnError(
                // here device can use WWW requests
                sendData, eData.sentryDsn.reportingUrl, eData.sentryDsn.keys,
                eData.onlySendUniqueErrors
              ),
              a => a.createOnError(sendData)
            ),
            disposableTracker: NeverDisposeDisposableTracker.instance,
            onErrorLog: Log.Level.WARN
          );
          if (Log.d.isDebug()) Log.d.debug("Registered sentry error reporter");
        }
      }
    }
  }
}
