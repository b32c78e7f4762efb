/*
 * Sets up app-wide services for a Unity game at startup. A static constructor records the app
 * version. The one-shot static gameStart sets the log level, error reporting, analytics,
 * referrer-based install reporting and an optional Android permission request. The instance
 * constructor sets screen orientation, sleep timeout, the analytics whitelist, a client init and
 * many debug console entries. Static helpers bind observables to game-wide effects: fading audio
 * volume and showing a UI-blocking overlay. The static gameStartCalled flag makes later gameStart
 * calls return at once, and each console registration runs every time the console is shown.
 */
using System;
using System.Collections;
using System.Linq;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.TLPLib.Components.DebugConsole;
using com.beltelor.TLPLib.Components.errors_in_your_face;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Logger.Reporting;
using com.beltelor.TLPLib.Net;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Utilities;
using com.beltelor.ObroVia.tesonet;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Networking;
using com.beltelor.GoogleAnalytics;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Concurrent.unity_web_request;
using com.beltelor.TLPLib.Android.Bindings.com.beltelor.tlplib;
using com.beltelor.TLPLib.Android.Bindings.android.telephony;
using com.beltelor.TLPLib.Android.Bindings.java.lang;
using com.beltelor.ObroVia.Data;
using com.beltelor.TLPLib.Android;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.AdNetworks.waterfall_controller;
using com.beltelor.ObroVia.Init;
using com.beltelor.ObroVia.Android;

namespace com.beltelor.ObroVia {
  using com.beltelor.TLPLib.Reactive;
  public class ObroVia {
    public static readonly string appVersion;
    /// <summary>
    /// Persisted player preferences; the debug console's Ads section exposes both as toggles.
    /// </summary>
    public static readonly PrefVal<bool> adNetworkLogging = PrefVal.player.boolean("ObroVia_adNetworkLogging");
    public static readonly PrefVal<bool> adNetworkTestMode = PrefVal.player.boolean("ObroVia_adNetworkTestMode");

    /// <summary>
    /// Wrapped in a lazy value so the console handler is added at most once, however often
    /// initErrorsInYourFace is called.
    /// </summary>
    private static readonly LazyVal<Unit> errorsInYourFaceLazy = F.lazy(() => {
      var eiyfEnabled = PrefVal.player.boolean("ErrorsInYourFace_enabled");
      // Enabled is forced on in the editor and in debug builds; elsewhere it follows the stored
      // pref.
      var eiyfData = new ErrorsInYourFace.Init {
        enabled = Application.isEditor || Debug.isDebugBuild || eiyfEnabled.value
      };

      // Debug console
      DConsole.instance.onShow += dc => {
        var r = dc.registrarFor("ErrorsInYourFace");
        // The toggle closures read and write eiyfData.enabled directly, so flipping it changes the
        // shared Init object.
        r.registerToggle("Enabled now", delegate { return eiyfData.enabled; }, v => eiyfData.enabled = v);
        r.registerToggle("Enabled PrefVal", eiyfEnabled);
        // Adds one test entry per LogType value, and each entry logs a message at that level.
        foreach (var logType in EnumUtils.GetValues<LogType>()) {
          r.register($"Test {logType}", delegate {
            DebugUtils.log(logType, $"{logType} test.");
          });
        }
      };

      return F.unit;
    });
    
    /// <summary>
    /// appVersion is "editor" in the editor, the package's version name on Android and the version
    /// the engine reports on any other platform.
    /// </summary>
    static ObroVia() {
      if (Application.isEditor) {
        appVersion = "editor";
      } else if (Application.platform == RuntimePlatform.Android) {
        appVersion = AndroidActivity.versionName;
      } else appVersion = Application.version;
      Log.d.info("App version: " + appVersion);
      Log.d.info("Unity version: " + Application.unityVersion);
    }

    [PublicAPI]
    public static void initErrorsInYourFace() {
      // Reading strict forces the lazy body to run on the first call; later calls reuse the cached
      // unit.
      errorsInYourFaceLazy.strict.forSideEffects();
    }

    public static Future<Unit> gameStart(
      LORVARELAnalytics analytics, Option<AndroidPermissionAskerSettings> permissionAskerSettings
    ) {
      // The flag is set only after every step below has run, so if a step throws, a later call
      // runs them all again. A repeat call gets an already-completed future, not the permission
      // future from the first call.
      if (gameStartCalled) return Future.successful(F.unit);
      ReadLogLevel.readLogLevel(Log.@default);
      LORVARELErrorReporting.init();
      RocqAnalytics.instance.initialize();

      analytics.report(new AE_TextureSupport());
      TLPAnalyticsReportReferrer.report(
        analytics, TLPAnalyticsReportReferrer.referrerReported, TLPAnalyticsGAClient.referrer
      );
      // Runs only when a referrer is present.
      TLPAnalyticsGAClient.referrer.each(tryReportAdsInstallTracking);

      initErrorsInYourFace();

      // Check if shaders are included.
      if (Parts.obrovia_ads) checkVideoDecoderShaders();

      // With no settings the result is already complete; with settings it completes when the
      // permission asker's future does.
      var future = permissionAskerSettings.fold(
        Future.successful(F.unit), settings =>
          AndroidPermissionAsker.instance.askForDangerousPermissions(
            GeneratedBuildInfo.bundleIdentifier, settings
          )
      );
      gameStartCalled = true;
      return future;
    }

    /// <summary>
    /// Shader.Find returns null for shaders not included in the build. The check only logs an error
    /// and lets startup continue.
    /// </summary>
    private static void checkVideoDecoderShaders() {
      void testShader(string shaderName) {
        var shader = Shader.Find(shaderName);
        if (!shader) {
          Log.d.error(
            $"Shader '{shaderName}' not found. LORVAREL video ads will be broken.", null
          );
        }
      }

      testShader("Hidden/VideoDecode");
      // The Android-specific shader is checked only on Android.
      if (Application.platform == RuntimePlatform.Android) {
        testShader("Hidden/VideoDecodeAndroid");
      }
    }

    private static void tryReportAdsInstallTracking(GAReferrer referrer) {
      const string backendTag = "[LORVARELAdNet install reporter]";
      var log = Log.d.withScope(backendTag);
      // Parses the raw referrer as a query string and takes the first "postinst" value, e.g.
      // "a=1&postinst=U" gives Some("U").
      var postInstallUrl = QueryString.parseKV(referrer.raw).find(kv => kv._1 == "postinst").map(a => a._2);
      var postInstallReported = PrefVal.player.boolean(
        "LORVARELAdNet-postinstall-reported"
      );
      if (log.isDebug()) log.debug(
        $"Post install url from referrer: {postInstallUrl}. Post install reported {postInstallReported}"
      );
      // The pref persists across launches, so once a report succeeds, later launches skip the
      // request.
      if (!postInstallReported.value) {
        foreach (var url in postInstallUrl) {
          if (log.isDebug()) log.debug("Reporting install to server");
          var future = UnityWebRequest.Post(url, (string) null)
            .toFuture(AcceptedResponseCodes._20X, request => request.downloadHandler.text);
          future.onComplete(res => {
            if (log.isDebug()) log.debug($"Fetch result: {res}");
            // Only a response body of exactly "OK" marks the install as reported. Any other body
            // or a web error leaves the flag false, so the next launch posts again.
            if (res == (Either<WebRequestError, string>) "OK") postInstallReported.value = true;
          });
        }
      }
    }

    public readonly LORVARELAnalytics analytics;
    /// <summary>
    /// This tracker never disposes, so subscriptions made with it last for the whole app lifetime.
    /// </summary>
    private IDisposableTracker tracker => NeverDisposeDisposableTracker.instance;
    private const int DEFAULT_SLEEP_TIMEOUT = -1;

    public ObroVia(
      bool portrait,
      Future<LORVARELConfig> configuration,
      LORVARELAnalytics analytics,
      LORVARELAnalyticsSettings analyticsSettings,
      Option<ITiming> timing = default,
      int sleepTimeout = DEFAULT_SLEEP_TIMEOUT
    ) {
      // The level is applied only if one was read; otherwise the default logger keeps its current
      // level.
      foreach (var level in ReadLogLevel.level.value) Log.@default.level = level;
      const string backendTag = nameof(ObroVia);
      var log = Log.@default.withScope($"[{backendTag}]");
      LORVARELErrorReporting.init();

      // Portrait enables only the two portrait orientations; otherwise only the two landscape
      // ones.
      Screen.autorotateToLandscapeLeft = !portrait;
      Screen.autorotateToLandscapeRight = !portrait;
      Screen.autorotateToPortrait = portrait;
      Screen.autorotateToPortraitUpsideDown = portrait;
      Screen.sleepTimeout = sleepTimeout;

      // Timing is optional. Each phase opens a scope and closes it before the next, and with None
      // nothing is timed.
      foreach (var t in timing) t.openScope("analytics");
      // The whitelist is written only when the config future completes, so events reported before
      // then use whatever value gaWhitelist already held.
      configuration.onComplete(cfg => {
        if (log.isDebug()) log.debug(
          $"Setting analytics whitelists:\n" +
          $"GA: {cfg.analyticsEventWhitelist.gaWhitelist.asDebugString()}"
        );
        analyticsSettings.gaWhitelist.value = cfg.analyticsEventWhitelist.gaWhitelist;
      });
      this.analytics = analytics;

      // Debug console
      DConsole.instance.onShow += dc => {
        var r = dc.registrarFor("LORVARELAnalytics");
        r.register($"Send {nameof(AE_TLPAds_AdFetch)}",
          () => analytics.report(new AE_TLPAds_AdFetch(AdNetwork.TestNetwork, AdType.Interstitial, AdFetchReportState.Done))
        );
      };
      foreach (var t in timing) t.closeScope();

      foreach (var t in timing) t.openScope("tesonet");
      const string tesonetClientId = "TESONET_CLIENT_ID";
      if (Log.d.isDebug()) Log.d.debug($"Initializing ITesonet with clientID: {tesonetClientId}");
      Tesonet.instance.init(tesonetClientId);
      foreach (var t in timing) t.closeScope();

      foreach (var t in timing) t.openScope("dconsole");
      // Handlers pile up on onShow and each runs on every show, so all entries here are registered
      // again each time the console opens.
      DConsole.instance.onShow += dc => {
        {
          var r = dc.registrarFor("ObroVia");
          r.register("App Version", () => appVersion);
          r.register("Unity Version", () => Application.unityVersion);
          r.register("LORVARELConfig Version", () => 45);
          r.register("Analytics ID", () => ObroViaAnalytics.clientId);
          // configuration.value is None until the config future completes, so this entry shows
          // nothing useful before then.
          r.register("Config geocoding result", () => configuration.value.flatMap(c => c.deviceGeocoding));
          r.register("GA whitelist", () => analyticsSettings.gaWhitelist.value.mkString(", "));
          // Wipes all PlayerPrefs only after a countdown of 5.
          r.registerCountdown("Clear PlayerPrefs", 5, PlayerPrefs.DeleteAll);
          
          // Registers one referrer test entry per value in DConsole.bools, marking the reported
          // referrer as first or non-first.
          var bools = DConsole.bools; foreach (var first in bools) {
            var firstS = first ? "first" : "non-first";
            r.register($"Send test referrer {firstS}",
              // ReSharper disable once InlineTemporaryVariable
              () => analytics.report(new AE_Referrer(new GAReferrer(
                "dconsole-test-referrer", Option<string>.None, Option<string>.None, Option<string>.None,
                Option<string>.None, Option<string>.None, Option<string>.None, Option<string>.None), first)).crunchyResult.strict
            );
          }

          {
            var r2 = dc.registrarFor($"{backendTag} - Errors");
            r2.register("Generate example backtrace", delegate {
              var bt = Backtrace.generateFromHere();
              foreach (var elem in bt.get.elements) {
                log.debug($"UBT: {elem}");
              }
            });
            // The Android backtrace entry exists only on Android, where each element can be shown
            // in its Android form.
            if (Application.platform == RuntimePlatform.Android) {
              r2.register("Generate example Android backtrace", delegate {
                var bt = Backtrace.generateFromHere();
                foreach (var elem in bt.get.elements) {
                  log.debug($"ABT: {elem.asAndroid()}");
                }
              });
            }

            r2.register("Log warn msg", () => log.warn($"{nameof(DConsole)} test warn message."));
            r2.register("Log error msg", () => log.error($"{nameof(DConsole)} test error message."));
            r2.register("Log exception", () => {
              try {
                throw new Exception("Test exception");
              } catch (Exception e) {
                log.error($"{nameof(DConsole)} test exception.", e);
              }
            });
            // The exception is left uncaught so it reaches whatever handles errors thrown from
            // console actions.
            r2.register("Throw exception", () => {
              throw new Exception("Well, you've requested a test exception, so here you have it!");
            });
          }

          {
            var r2 = dc.registrarFor($"{backendTag} - Ads");
            r2.registerToggle(nameof(adNetworkLogging), ObroVia.adNetworkLogging);
            r2.registerToggle(nameof(adNetworkTestMode), ObroVia.adNetworkTestMode);
            // Lets the console add or remove each ad network listed by the factories in
            // devForceInitAdNetworks.
            dc.registerHashSet(
              nameof(AdNetworkProvider.devForceInitAdNetworks), 
              AdNetworkProvider.devForceInitAdNetworks,
              AdNetworkProvider.factories.Select(f => f.adNetwork)
            );
          }
        }
      };

      // Android only. The telephony manager is fetched each time the console is shown, and each
      // value is read when its entry is queried.
      if (Application.platform == RuntimePlatform.Android) {
        DConsole.instance.onShow += dc => {
          var r = dc.registrarFor("Android");
          var tm = AndroidActivity.current.telephonyManager;
          r.register("SIM Country code", () => tm.simCountryIso);
          r.register("Network Country code", () => tm.networkCountryIso);
          r.register("Phone Type", () => tm.phoneType);
          r.register("Phone Country code", () => tm.phoneCountryIso);
          r.register("Last Known Location Country Code", () => LORVARELBridge.countryCodeFromLastKnownLocation);
          r.register("Install Referrer", () => AndroidActivity.installReferrer);
          r.register(
            $"Install {nameof(GAReferrer)}",
            () => AndroidActivity.installReferrer.map(GAReferrer.fromQueryString)
          );
        };
      }

      // Debug console sequence
      DConsole.registerDebugSequence(tracker,
        new DConsole.DebugSequenceMouseData(2, 2, System.Collections.Immutable.ImmutableList.Create(new [] {
          0, 1, 3, 1, 0, 2, 3, 2, 3, 2, 3
        }))
      ).subscribe(tracker, dummyUnit => {
        // Each time the debug sequence is detected, it is logged and reported as an analytics
        // event.
        if (log.isInfo()) log.info("Debug console sequence invoked");
        analytics.report(new AE_DConsoleInvoked());
      });
      if (log.isInfo()) log.info("Debug console sequence registered.");

      // Closes the dconsole scope opened before the console registrations.
      foreach (var t in timing) t.closeScope();
    }

    public static void disableGameSound(
      IDisposableTracker tracker, IObservable<bool> disabledObs, ILog log
    ) {
      // Holds the fade currently running. Disposing it before starting a new one stops two
      // coroutines from writing the volume at once.
      var previous = F.emptyDisposable;
      disabledObs.subscribe(tracker, disabled => {
        if (log.isDebug()) log.debug($"Disable Game Sound change: {nameof(disabled)}={disabled}");
        previous.Dispose();
        // Fades over 0.2 seconds to 0 when disabled and to 1 otherwise.
        previous = ASync.StartCoroutine(soundCoroutine(0.2f.seconds(), disabled ? 0 : 1));
      });
    }

    /// <summary>
    /// Interpolates from the volume at start; e.g. start 1 and target 0 give volume 0.5 when
    /// timing.value is 0.5.
    /// </summary>
    private static IEnumerator soundCoroutine(Duration duration, float targetLevel) {
      var startLevel = AudioListener.volume;
      foreach (var timing in new CoroutineInterval(duration, TimeScale.Realtime)) {
        AudioListener.volume = Mathf.Lerp(startLevel, targetLevel, timing.value);
        yield return null;
      }
      // Sets the exact target after the loop, since the last frame's interpolation may fall short
      // of it.
      AudioListener.volume = targetLevel;
    }

    public static void disableUIInput(
      IDisposableTracker tracker, IObservable<Option<BlockUI>> disabledObs, ILog log
    ) {
      // Each call creates one overlay from the "ObroVia BlockUI" resource. The overlay survives
      // scene loads and stays hidden until the observable emits Some.
      var blockUI = UnityEngine.Object.Instantiate(
        Resources.Load<ObroViaBlockUI>("ObroVia BlockUI")
      );
      UnityEngine.Object.DontDestroyOnLoad(blockUI.gameObject);
      blockUI.gameObject.SetActive(false);

      disabledObs.subscribe(tracker, disabled => {
        if (log.isDebug()) log.debug($"Disable UI Input change: {nameof(disabled)}={disabled}");
        // Some shows the overlay and None hides it. The spinner is set only on Some, so it keeps
        // its last state while hidden.
        blockUI.gameObject.SetActive(disabled.isSome);
        foreach (var disabled_ in disabled)
          blockUI.spinner.gameObject.SetActive(disabled_.showSpinner);
      });
    }

    /// <summary>
    /// Shared by all gameStart calls; it is set to true only at the end of the first call that
    /// completes.
    /// </summary>
    static bool gameStartCalled = false;

    /// <summary>
    /// Immutable holder for tracking ids, app name and app version, all set by the constructor.
    /// </summary>
    public struct GoogleAnalyticsInitData {
      public readonly string[] trackingIds;
      public readonly string applicationName;
      public readonly string applicationVersion;

      public GoogleAnalyticsInitData(string[] trackingIds, string applicationName, string applicationVersion) {
        this.trackingIds = trackingIds;
        this.applicationName = applicationName;
        this.applicationVersion = applicationVersion;
      }
    }

    /// <summary>
    /// Immutable holder for app info, the Sentry DSN, the unique-errors flag and the tag and extra
    /// callbacks, all set by the constructor.
    /// </summary>
    public struct ErrorReportingData {
      public readonly ErrorReporter.AppInfo appInfo;
      public readonly SentryAPI.DSN sentryDsn;
      public readonly bool onlySendUniqueErrors;
      public readonly Act<SentryAPI.ExtraData.AddTag> addTags;
      public readonly Act<SentryAPI.ExtraData.AddExtra> addExtras;

      public ErrorReportingData(
        ErrorReporter.AppInfo appInfo, SentryAPI.DSN sentryDsn, bool onlySendUniqueErrors, 
        Act<SentryAPI.ExtraData.AddTag> addTags, Act<SentryAPI.ExtraData.AddExtra> addExtras
      ) {
        this.appInfo = appInfo;
        this.sentryDsn = sentryDsn;
        this.onlySendUniqueErrors = onlySendUniqueErrors;
        this.addTags = addTags;
        this.addExtras = addExtras;
      }
    }
  }
}
