/*
 * Works out once whether data may be shared, then walks the build entries of each data
 * monetization SDK. When sharing is allowed, each SDK with an entry is started. Otherwise it is
 * opted out or deactivated, with two exceptions. In Loco Media is always initialised and is given
 * the flag instead. Skydeo is left untouched when sharing is not allowed.
 */
using System;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Android;
using com.beltelor.ObroVia.data_monetization.genesys_mg;
using com.beltelor.ObroVia.data_monetization.inlocomedia;
using com.beltelor.ObroVia.data_monetization.one_audience;
using com.beltelor.ObroVia.data_monetization.skydeo;
using com.beltelor.ObroVia.data_monetization.twine;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;

namespace com.beltelor.ObroVia {
  /// <summary>
  /// Starts the data monetization SDKs that are in the build, or opts out of them. Data is given
  /// only when the player allowed it and did not limit ad tracking on the device.
  /// </summary>
  public static class ObroViaDataMonetization {
    public static void init(
      bool dataMonetizationAllowed, DateTime dateOfBirth, Option<Gender> gender,
      LORVARELAnalytics analytics, Option<AndroidAdvertisingIdClientInfo> androidInfo
    ) {
      // Limited ad tracking blocks sharing only when the advertising info is known. With None, the
      // player's choice stands. For example, choice true with limitAdTrackingEnabled true gives
      // false.
      var allowed = dataMonetizationAllowed && !androidInfo.exists(info => info.limitAdTrackingEnabled);
      if (Log.d.isDebug()) Log.d.debug(
        $"[{nameof(ObroViaDataMonetization)}] allowed: {allowed} ({nameof(dataMonetizationAllowed)}: " +
        $"{dataMonetizationAllowed}, {nameof(androidInfo)}: {androidInfo})"
      );

      // The body runs once per build entry. With no entry, the SDK is neither started nor opted
      // out.
      foreach (var data in AppPartCodeGenerated.OneAudience) {
        if (allowed) OneAudience.instance.init(data.appKey);
        else OneAudience.instance.optOut();
      }
      foreach (var data in AppPartCodeGenerated.GenesysMG) {
        if (allowed) GenesysMg.instance.activate(data.appKey);
        else GenesysMg.instance.deactivate();
      }
      foreach (var data in AppPartCodeGenerated.Twine) {
        // Of the player's details, only the birth year and gender are passed. Email, wifi-only and
        // queue size are left as None.
        if (allowed) Twine.instance.init(
          enableTestMode: false, tag: GeneratedBuildInfo.productShortName, token: data.token,
          birthYear: F.some(dateOfBirth.Year), gender: gender, emailOpt: Option<string>.None,
          wifiOnly: Option<bool>.None, signalQueueSize: Option<int>.None
        );
        else Twine.instance.deactivate();
      }
      foreach (var data in AppPartCodeGenerated.InlocomediaDataMonetization) {
        // The flag goes to the SDK instead of choosing between init and opt-out, so this SDK is
        // initialised either way.
        InlocoMediaDataMonetization.instance.init(data.appKey, allowed);
      }
      foreach (var data in AppPartCodeGenerated.Skydeo) {
        // There is no opt-out call, so when sharing is not allowed nothing is called for Skydeo.
        if (allowed) Skydeo.instance.init(data.campaignCode, data.campaignSecret);
      }
    }
  }
}
