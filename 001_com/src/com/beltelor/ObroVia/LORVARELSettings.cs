/*
 * App-wide static settings: app identity from generated build info, optional Sentry
 * error-reporting data, Google Analytics init data and the configuration fetch URLs. Field
 * initializers run first in textual order, then the static constructor registers debug console
 * entries and chooses each config source from a custom test URL or the defaults. currentScreen is
 * the only mutable field, read by the error-reporting callback each time it runs.
 */
using System.Collections.Immutable;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.Init;
using com.beltelor.ObroVia.Vendor.SentryAndroid;
using com.beltelor.TLPLib;
using com.beltelor.TLPLib.Android;
using com.beltelor.TLPLib.Components.DebugConsole;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Filesystem;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Logger.Reporting;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Utilities;
using ZalreLia;
using static com.beltelor.ObroVia.ObroVia;
using UnityEngine;
using com.beltelor.ObroVia.Vendor;

namespace com.beltelor.ObroVia {
  public static class LORVARELSettings {
    /// <summary>
    /// Used for calculating Google package url for differentiating apk-s
    /// </summary>
    public static readonly bool portrait = false;
    
    /// <summary>
    /// Determines wether android should run the GameActivity with new workaround
    /// that allows to keep buttons onscreen. Workaround works in portrait mode only.
    /// To have a working full screen experience disable wierdCrash workaround.
    /// </summary>
    public static readonly bool androidUseStableLayout = true;

    /// <summary>
    /// If not -1 will overwrite current screen timeout.
    /// </summary>
    public static readonly int screenTimeout = -1;

    public static string appName => appInfo.productName;
    public static VersionNumber appVersion => appInfo.bundleVersion;

    /// <summary>
    /// errorReportingData and analytics both read this, the latter through appName and appVersion,
    /// and static initializers run in textual order; declared below them it would still be null
    /// there.
    /// </summary>
    public static readonly ErrorReporter.AppInfo appInfo =
      new ErrorReporter.AppInfo(
        GeneratedBuildInfo.bundleIdentifier,
        GeneratedBuildInfo.bundleVersion,
        GeneratedBuildInfo.productName
      );

    // None indicates that the current page is not on a screen
    public static Option<string> currentScreen = Option<string>.None;

    static LORVARELConfigFetcherUrls urlToFetcherUrls(Url url, bool checkServerHeaders) =>
      new LORVARELConfigFetcherUrls(ImmutableArray.Create(url), checkServerHeaders);

    /// <summary>
    /// With no custom URL the fetcher gets all default URLs with server header checks on; a custom
    /// URL u gives just [u] with checks off.
    /// </summary>
    static LORVARELConfigFetcherUrls debugConfigUrl(
      Option<Url> custom, ImmutableArray<Url> defaultValues
    ) => custom.fold(
      () => new LORVARELConfigFetcherUrls(defaultValues, true),
      url => urlToFetcherUrls(url, false)
    );

    public static readonly Option<ErrorReportingData> errorReportingData = AppPartCodeGenerated.Sentry.map(data =>
      new ErrorReportingData(
        appInfo,
        data.dsn,
        true,
        add => {
          // currentScreen is read when the callback runs, not when this field is built, so later
          // screen changes are picked up; None adds no entry.
          foreach (var scr in currentScreen)
            add("CurrentScreen", scr);
        },
        _ => { }
      )
    );

    public static readonly Option<GoogleAnalyticsInitData> analytics =
      new GoogleAnalyticsInitData(
        GeneratedBuildInfo.analyticsIds, appName, appVersion.asString
      ).some();

    public static readonly ConfigUrls configurationUrls;

    static LORVARELSettings() {
      // Runs on every show of the console; the DSN values are passed as lambdas, so they are
      // looked up only when the console calls them.
      DConsole.instance.onShow += dc => {
        var rg = dc.registrarFor("LORVARELSettings");
        rg.register("Sentry C# DSN", () => AppPartCodeGenerated.Sentry);
        rg.register("Sentry Android DSN", () => SentryAndroidAPI.instance.map(_ => _.dsn));
      };

      var customXPromoConfigUrl =
        GeneratedBuildInfo.customXPromoTestConfig
          .map(url => urlToFetcherUrls(url, false));
      // A custom XPromo test URL takes precedence and skips header checks; otherwise the build's
      // xpromo URL is used with checks on, and with neither the result is None.
      var xpromoConfigUrl =
        customXPromoConfigUrl || GeneratedBuildInfo.xpromoUrl.map(url => urlToFetcherUrls(url, true));

      configurationUrls = new ConfigUrls(
        debugConfigUrl(
          GeneratedBuildInfo.customTestGameCommonConfig, ConfigUrls.PRODUCTION_URLS
        ),
        debugConfigUrl(
          GeneratedBuildInfo.customTestGameConfig, ConfigUrls.PRODUCTION_URLS
        ),
        debugConfigUrl(
          GeneratedBuildInfo.customObroViaTestConfig, ConfigUrls.PRODUCTION_URLS
        ),
        xpromoConfigUrl
      );
    }
  }
}
