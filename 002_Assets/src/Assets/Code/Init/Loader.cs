using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using AdvancedInspector;
using Code;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using com.beltelor.TLPLib.Android.Bindings.android.os;
using com.beltelor.TLPLib.Components.DebugConsole;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Android;
using com.beltelor.ObroVia.Components.MouseCursor;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.Data;
using com.beltelor.ObroVia.FacebookCore;
using com.beltelor.ObroVia.Init;
using com.beltelor.ObroVia.sweet_pricing;
using com.beltelor.ObroVia.user_consent;
using com.beltelor.ObroVia.utilities.packetzoom;
using Assets.Generated;
using Assets.Code.Utils;
using Assets.modules.legal_gates;
using unity_setting_handles;
using TextureSize = Code.Utils.TextureSize;

namespace Assets.Code.Init {
  ///<summary>This class handles preloading of the game right after it is opened. Game is split up
  ///into multiple scenes, so the game is opened with this scene.</summary>
  public partial class Loader : MonoBehaviour, IMB_Awake, IMB_Start, IMB_OnValidate {
    public void OnValidate() {
      sceneLoadStart = Math.Min(sceneLoadStart, sceneLoadEnd);
      sceneLoadEnd = Math.Max(sceneLoadStart, sceneLoadEnd);
    }

    static readonly ImmutableArray<float> eventsOnProgress = new FRange(0.05f, 1f).by(0.05f).ToImmutableArray();

    /// <summary>
    /// Scene which is going to be loaded when screens start loading.
    /// </summary>
    [SerializeField, NotNull] RuntimeSceneRef mainScene;
    [SerializeField, NotNull] LegalGatesOptSO legalGatesOptSO;
    [SerializeField, NotNull] Transform logoContainer;
    [SerializeField, NotNull] Slider slider;
    [SerializeField, NotNull] Canvas canvas;
    [SerializeField, NotNull] Image sliderFill;
    [SerializeField, NotNull] Text status;
    [SerializeField, NotNull] LoaderStyle loaderStyle;
    [SerializeField, NotNull] LoadingImage loadingImage;
    [SerializeField, NotNull] LoaderLogo loaderLogo;
    [SerializeField, NotNull] AudioListener loaderAudioListener;
    [SerializeField, NotNull] RawImage loadingImageSlot;

    [SerializeField] Texts texts;
    [Serializable] struct InitStageText {
      public InitStageName stage;
      public string text;
    }
    [Serializable] struct Texts {
      public InitStageText[] stageTexts;
      public string startInitialization;
      public string loadingMainScene;
      public string loaded;
    }

    [SerializeField, RangeValue(0, 1)] float sceneLoadStart = 0.2f;
    [SerializeField, RangeValue(0, 1)] float sceneLoadEnd = 0.7f;
    [SerializeField, NotNull] ControllerMouseCursor _controllerMouseCursor;
    [SerializeField, NotNull] SplashScreenLogos splashScreenLogos;

    [SerializeField] float waitForBackgroundFetchForCaching = ObroViaLoader.DEFAULT_WAIT_FOR_BACKGROUND_FETCH_FOR_CACHING.seconds;
    [SerializeField] float waitForLocalGeocodingTimeout = 0.5f;
    [SerializeField] float waitForConfigsNotCachedS = ObroViaLoader.DEFAULT_WAIT_FOR_CONFIGS_NOT_CACHED.seconds;
    [SerializeField] float waitForConfigsCachedS = ObroViaLoader.DEFAULT_WAIT_FOR_CONFIGS_CACHED.seconds;


    ControllerMouseCursor.Init controllerMouseCursor;
    readonly IRxRef<bool> controllerMouseCursorInLoader
        = RxRef.a(true);
    readonly IRxRef<bool> controllerMouseCursorInScreens
        = RxRef.a(true);
    IRxRef<Canvas> canvasRx;

    const float SPLASH_LOGO_SHOW_SECONDS = 1.5f;

    void progressEvent(int percentage, Duration stageDuration) {
      registerTime($"Progress {percentage}%", stageDuration, stageStr: null);
    }

    static readonly Stopwatch total = new Stopwatch();
    static readonly LazyVal<PrefVal<Log.Level>> timingLogLevel = F.lazy(() =>
      PrefVal.player.custom("Loader_timingLogLevel", Log.Level.TRACE, Log.Level_.rw)
    );

    void registerTime(string stepName, Duration stageDuration, [CanBeNull] string stageStr) {
      var totalMillis = new Duration((int) total.ElapsedMilliseconds);
      var logLevel = timingLogLevel.strict.value;
      if (Log.d.willLog(logLevel)) {
        stageStr = stageStr ?? $"stage={stageDuration.millis}ms";
        Log.d.log(logLevel, $"[Loader stopwatch] {stepName}: total={totalMillis.millis}ms {stageStr}");
      }
    }

    public void Awake() {
      slider.gameObject.SetActive(false);
      loadingImageSlot.texture = loadingImage.loadingImage;
    }

    static Option<bool> packetZoomUsed =>
      AppPartCodeGenerated.PacketZoom
        .map(_ => ObroViaAnalytics.segment.value < 1073741823);

    static LORVARELAnalyticsSettings analyticsSettings => LORVARELAnalyticsSettings.instance;

    void afterGeocoding(Option<DeviceGeocodingResult> deviceGeocoding, Scene loaderScene) {
      if (Log.d.isDebug()) Log.d.debug($"{nameof(deviceGeocoding)}: {deviceGeocoding}");

      var sweetPricing = initSweetPricing(deviceGeocoding);

      var experimentNameF = Future<Option<string>>.async(out var experimentNameP);
      var screenDataF = Future<Fn<CurrentScreenInfo>>.async(out var screenDataP);
      Fn<CurrentScreenInfo> getCurrentScreenData = () =>
        screenDataF
          .value.fold(new CurrentScreenInfo("Loader", Option<String>.None), fn => fn());

      var dataCollectionConsent = DataCollectionConsent.ageDependant(
        deviceGeocoding.map(_ => _.result),
        LegalGatesInitProcess.age.value
      );

      if (Log.d.isDebug()) FacebookCoreWrapper.instance.setIsDebugEnabled(true);
      var facebook = FacebookCoreWrapper.instance.activateApp();

      var gamePrefs = new GamePrefs();

      var analytics =
        Assets.Code.Utils.TestingShortcuts.enabled
          ? new LORVARELAnalyticsStackDevel(
            GeneratedBuildInfo.customCrunchyUrl.map(url => ObroViaAnalytics.crunchy(
              deviceGeocoding, experimentNameF, getCurrentScreenData
            )),
            Log.@default
          ) as LORVARELAnalytics
          : ObroViaAnalytics.stack(
            deviceGeocoding, experimentNameF, analyticsSettings,
            Log.@default, getCurrentScreenData, facebook, dataCollectionConsent.analyticsDataCollectionAllowed
          );

      analytics.report(new AE_LaunchUser(gamePrefs, Application.internetReachability));

      var initData = new InitData(deviceGeocoding, analytics, experimentNameP, sweetPricing);
      var permissionAskerSettings =
        !GeneratedBuildInfo.buildTargetAndroid || Parts.beltarix || Parts.beltarix_with_mopub_mediation
          ? Option<AndroidPermissionAskerSettings>.None
          : AndroidPermissionAskerSettings.loadFromResource()
            .getOrLog("Can't load android permission settings!", this);

      ObroVia.gameStart(analytics, permissionAskerSettings)
        .onComplete(_ => {
          if (GeneratedBuildInfo.buildTargetAndroid && !Application.isEditor && Build.Version.marshmallowOrHigher) {
            analytics.report(new AE_PermissionsPopup(gamePrefs));
          }

          canvasRx = new RxRef<Canvas>(canvas);

          controllerMouseCursor = new ControllerMouseCursor.Init(
            _controllerMouseCursor, canvasRx, (int) SortingLayers.Foreground
          );
          controllerMouseCursorInLoader
            .zip(controllerMouseCursorInScreens, F.and2)
            .subscribe(gameObject, enabled => controllerMouseCursor.enabled.value = enabled);

          // initialize game
          Act<DataCollectionConsent> initializeAct = consent => {
            var lastSplash = F.none<GameObject>();

            IEnumerator showSplashLogos() {
              var wait = new WaitForSecondsUnscaled(SPLASH_LOGO_SHOW_SECONDS);
              foreach (var logo in splashScreenLogos.logos.Concat(loaderLogo.logo)) {
                foreach (var go in lastSplash) go.SetActive(false);
                lastSplash = Instantiate(logo, logoContainer).some();

                yield return null;
                yield return wait;
              }
            }

            Future<Unit> waitForCompletion = ASync.toFuture(showSplashLogos());

            ASync.StartCoroutine(
              initialize(
                initData, screenDataP, loaderScene, consent, gamePrefs,
                waitForCompletion
              )
            );
          };

          if (GeneratedBuildInfo.gameVariantName.exists("kidsplace") || Defines.DIRECTED_AT_KIDS) {
            initializeAct(dataCollectionConsent);
          }
          else {
            var showLegalGates = Parts.ralletec
                                 || (
                                   Parts.obrovia_ads &&
                                   !Parts.beltarix &&
                                   !Parts.cafe_bazaar
                                 );

            if (showLegalGates) {
              var legalGates = legalGatesOptSO.legalGatesOpt.value;

              if (legalGates.valueOut(out var legalGatesEither)) {
                legalGatesEither.value.voidFold(
                  ralletecLegalGate => {
                    var instance = ralletecLegalGate.start(
                      loaderAudioListener,
                      loaderLogo.logo,
                      backgroundMusicPath: "audio/MusicMenu01",
                      staticBackgroundSpritePath: "screens/Splash/backgrounds/Ralletec",
                      ralletec12PlusLogoSpritePath: "screens/Splash/RalletecLegalGates/12+",
                      ralletec18PlusLogoSpritePath: "screens/Splash/RalletecLegalGates/18+",
                      ralletec25PlusLogoSpritePath: "screens/Splash/RalletecLegalGates/25+",
                      agePanel: ralletecLegalGate.agePanel,
                      agePanelButtonLeftSpritePath: "screens/Splash/RalletecLegalGates/button_dark",
                      agePanelButtonRightSpritePath: "screens/Splash/RalletecLegalGates/button_light",
                      ageTextColor:
                      #if Ralletec_EN_US
                      Color.yellow
                      #else
                      Color.white
                      #endif
                      ,
                      userAgreementPanel: ralletecLegalGate.userAgreementPanel,
                      userAgreementPanelButtonLeftSpritePath: "screens/Splash/RalletecLegalGates/button_light",
                      userAgreementPanelButtonRightSpritePath: "screens/Splash/RalletecLegalGates/button_dark",
                      userAgreementPanelTextColor:
                      #if Ralletec_EN_US
                      Color.yellow
                      #else
                      Color.white
                      #endif
                      ,
                      openPane: panelType => analytics.report(new AE_UserOpenedAgreement(panelType))
                    );

                    var userGaveConsent = PrefVal.player.boolean("user_gave_consent", false);
                    instance.onRemoved.onComplete(__ => {
                      userGaveConsent.value = true;
                      analytics.report(new AE_Ralletec_UserConsentAccept());
                      Destroy(instance.gameObject);
                      initializeAct(DataCollectionConsent.canConsent(
                        deviceGeocoding.map(geo => geo.result)
                      ));
                    });
                  }, lorvarelLegalGates => {
                    LegalGatesInitProcess.startConsentAndAgeGate(
                      () => lorvarelLegalGates.ageGatesPrefab.prefab.clone(parent: canvas.transform),
                      analytics
                    ).onComplete(bornOn => {
                      dataCollectionConsent.setAge(bornOn);

                      void startInitAndLog() {
                        startInit(analytics, bornOn, initializeAct, dataCollectionConsent);
                        if (Log.d.isDebug()) Log.d.debug(dataCollectionConsent.ToString());
                      }

                      dataCollectionConsent.asGDPR.filter(gdpr => gdpr.needsGDPRConsent).voidFold(
                        startInitAndLog,
                        gdpr => {
                          Future<Unit> waitForGDPR = GDPRConsent.startGDPRGate(
                            lorvarelLegalGates.gdprConsentBindingPrefab.prefab.clone(parent: canvas.transform),
                            analytics.some()
                          );
                          waitForGDPR.onComplete(__ => startInitAndLog());
                        }
                      );
                    });
                  }
                );
              } else {
                Log.d.error($"{nameof(legalGatesOptSO.legalGatesOpt)} must be Some, but {nameof(legalGatesOptSO.legalGatesOpt)} is None");
                initializeAct(dataCollectionConsent);
              }
            } else {
              initializeAct(dataCollectionConsent);
            }
          }

          loaderStyle.loadingBarStyle.applyStyle(sliderFill);
        });
    }

    Option<SweetPricingInit> initSweetPricing(Option<DeviceGeocodingResult> deviceGeocoding) =>
      AppPartCodeGenerated.SweetPricing.map(data => new SweetPricingInit(
        SweetPricing.create(
          Log.@default, data.appKey,
          new Dictionary<string, string> { {"device_model", SystemInfo.deviceModel} }
            .addOptAnd("country", deviceGeocoding.map(_ => _.result.countryCode))
        ),
        data.storeId
      ));

    void initPacketZoom() {
      if (AppPartCodeGenerated.PacketZoom.valueOut(out var data)) {
        if (Log.d.isDebug()) {
          Log.d.debug($"{nameof(PZAndroid)}: enabling debug logs");
          PZAndroid.EnableDebugLogs();
          Log.d.debug($"Initializing {nameof(PZAndroid)}");
        }
        PZAndroid.Init(data.appId, data.apiKey);
        return;
      }
      if (Log.d.isDebug()) Log.d.debug($"Not initializing {nameof(PZAndroid)} - app id/key not specified.");
    }

    void startInit(LORVARELAnalytics analytics, DateTime dateOfBirth, Act<DataCollectionConsent> initialize, DataCollectionConsent consent) {
      if (Log.d.isDebug()) Log.d.debug($"[{nameof(Loader)}] Starting init");

      // Disable mouse controller on loading screen
      controllerMouseCursorInLoader.value = false;

      ObroViaDataMonetization.init(
        dataMonetizationAllowed: consent.dataMonetizationAllowed.value,
        dateOfBirth: dateOfBirth,
        gender: Option<Gender>.None,
        analytics: analytics,
        androidInfo: ObroViaAnalytics.androidAdvertisingIdClientInfo
      );

      var age = DataCollectionConsent.calculateAge(dateOfBirth);
      if (Log.d.isDebug()) Log.d.debug($"Player age: {age}");

      initialize(consent);
    }

    float sceneLoadRange => sceneLoadEnd - sceneLoadStart;
    float restLoadRange => 1 - sceneLoadEnd;

    void sceneLoadProgress(float p) {
      slider.value = sceneLoadStart + p * sceneLoadRange;
    }

    static readonly int REST_TOTAL_STEPS = Enum.GetValues(typeof(InitStageName)).Length;

    uint currentStep;

    void loadProgress(Option<string> statusText) {
      var step = currentStep;
      foreach (var st in statusText) status.text = st;
      slider.value = step == 0 ? 0 : sceneLoadEnd + (step - 1) * restLoadRange / REST_TOTAL_STEPS;
      if (Log.d.isDebug()) Log.d.debug($"[Loader loadProgress] step={step} slider={slider.value} {statusText}");
      currentStep++;
    }

    Duration configFetchMaxTime(bool hasCached) => Duration.fromSeconds(
      hasCached ? waitForConfigsCachedS : waitForConfigsNotCachedS
    );

    static void onBootup(
      LORVARELAnalytics analytics, Option<Age> playerAge, DataCollectionConsent lawSet, SessionNumber sessionNumber
    ) {
      var lastSessionDataPV = PrefVal.player.custom(
        "last-session-data", Option<LastSessionData>.None, SerializedRW.opt(LastSessionData.serializedRW)
      );
      var firstBootUpTime = PrefVal.player.dateTime("first-bootup-date", DateTime.Now);

      DConsole.instance.onShow += dc => {
        var reg = dc.registrarFor(nameof(Loader));
        reg.register(nameof(lastSessionDataPV), () => lastSessionDataPV);
        reg.register(nameof(firstBootUpTime), () => firstBootUpTime);
        reg.register("CIBuildInfo", () =>
          "CI_BUILD_REF = 7a86967601142342ebf67986462072cf69172a86\n" +
          "CI_BUILD_REF_NAME = master\n" +
          "CI_BUILD_ID = 7396261\n" +
          "CI_PIPELINE_ID = 19911\n" +
          "CI_BUILD_NAME = b_gp_fkr_eltanix\n" +
          "CI_JOB_ID = 7396261\n" +
          "BUILD_DATE = 2019-06-17 14:06:51 :z\n"
        );
        reg.register("Sprite Packer Build Texture Override", () => SpritePackerBuildSettings.textureOverride);
        foreach (var level in new[] { Log.Level.TRACE, Log.Level.DEBUG, Log.Level.INFO }) {
          reg.register($"timing log level = {level}", () => timingLogLevel.strict.value = level);
        }
      };

      lawSet.analyticsDataCollectionAllowed
        .map(allowed => allowed && playerAge.fold(true, age => age.value >= 13))
        .subscribe(NeverDisposeDisposableTracker.instance, collectData =>
          FacebookCoreWrapper.instance.setLimitEventAndDataUsage(!collectData)
        );

      analytics.report(new AE_Retention(
        firstBootUpTime.value, lastSessionDataPV.value.map(d => d.lastBootup)
      ));
      TextureSize.registerTextureConsole();
      analytics.report(new AE_Bootup(lastSessionDataPV.value, playerAge, Option<Gender>.None));
      analytics.report(new AE_FacebookSession(
        sessionNumber.no.toIntClamped(),
        (int) Math.Floor((DateTime.Now - firstBootUpTime.value).TotalDays)
      ));

      var lastSessionData =
        lastSessionDataPV.value.getOrElse(() => LastSessionData.now).withLastBootup(DateTime.Now);
      ASync.EveryXSeconds(30, () => {
        lastSessionData = lastSessionData.withLastActivity(DateTime.Now);
        if (Log.d.isDebug()) Log.d.debug($"Setting last session data to: {lastSessionData}");
        lastSessionDataPV.value = lastSessionData.some();
        return true;
      });
    }

    static Option<ServerIPGeocodingResult> serverIpGeocoding(
      Option<ObroViaLoader.StartFetchConfigsImmediateConfig> cfg
    ) =>
      from config in cfg
      from json in config.future.value.flatMap(_ => _.rightValue)
      from result in json.ipGeocoding
      select result;

    static Option<CfgVersionData> gameCfgVer {
      get {
        switch (FKRsGeneratedBuildInfo.flavor) {
          case GameFlavor.NONE: return Option<CfgVersionData>.None;
          case GameFlavor.ADVANCED_MOTO_GAME: return new CfgVersionData(
            new CfgVer("advanced-2"),
            Code.Configuration.AdvancedMotoGameConfig.subversion
          ).some();
          case GameFlavor.FKRS:
          default: return new CfgVersionData(
            new CfgVer("fkrs-4"),
            Code.Configuration.FKRsGameConfig.subversion
          ).some();
        }
      }
    }

    struct CfgVersionData {
      public readonly CfgVer version;
      public readonly CfgSubVer subversion;

      public CfgVersionData(CfgVer version, CfgSubVer subversion) {
        this.version = version;
        this.subversion = subversion;
      }
    }

    struct InitData : IEquatable<InitData> {
      public readonly Option<DeviceGeocodingResult> deviceGeocoding;
      public readonly LORVARELAnalytics analytics;
      public readonly Promise<Option<string>> experimentNameP;
      public readonly Option<SweetPricingInit> sweetPricing;

      public InitData(
        Option<DeviceGeocodingResult> deviceGeocoding, LORVARELAnalytics analytics,
        Promise<Option<string>> experimentNameP, Option<SweetPricingInit> sweetPricing
      ) {
        this.deviceGeocoding = deviceGeocoding;
        this.analytics = analytics;
        this.experimentNameP = experimentNameP;
        this.sweetPricing = sweetPricing;
      }

      public override string ToString() =>
        $"{nameof(InitData)}(" +
        $"{nameof(deviceGeocoding)}: {deviceGeocoding}, " +
        $"{nameof(analytics)}: {analytics}, " +
        $"{nameof(experimentNameP)}: {experimentNameP}, " +
        $"{nameof(sweetPricing)}: {sweetPricing})";

      public override int GetHashCode() {
        unchecked {
          var hashCode = deviceGeocoding.GetHashCode();
          hashCode = (hashCode * 397) ^ (analytics != null ? analytics.GetHashCode() : 0);
          hashCode = (hashCode * 397) ^ (experimentNameP != null ? experimentNameP.GetHashCode() : 0);
          hashCode = (hashCode * 397) ^ sweetPricing.GetHashCode();
          return hashCode;
        }
      }

      public bool Equals(InitData other) =>
        deviceGeocoding.Equals(other.deviceGeocoding)
        && analytics.Equals(other.analytics)
        && experimentNameP.Equals(other.experimentNameP)
        && sweetPricing.Equals(other.sweetPricing);

      public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) return false;
        return obj is InitData other && Equals(other);
      }

      public static bool operator ==(InitData left, InitData right) => left.Equals(right);
      public static bool operator !=(InitData left, InitData right) => !left.Equals(right);
    }

    static A unknownFlavor<A>() =>
      F.throws<A>(new ArgumentException($"Unknown game flavor: {FKRsGeneratedBuildInfo.flavor}"));

    static void setOptimizedDefaultUIShader(Shader shader) => Graphic.defaultGraphicMaterial.shader = shader;

    IEnumerator loadMain(){
      status.text = texts.loadingMainScene;

      yield return null;

      var startTime = Time.realtimeSinceStartup;
      Func<Duration> currentTime = () => Duration.fromSeconds(Time.realtimeSinceStartup - startTime);
      progressEvent(0, currentTime());
      var asyncOp = SceneManager.LoadSceneAsync(
        mainScene.sceneName,
        LoadSceneMode.Additive
      );

      // Split up animation into 20 sections, each of 5%
      var eventIdx = 0;
      while (!asyncOp.isDone) {
        while (eventIdx < eventsOnProgress.Length && asyncOp.progress >= eventsOnProgress[eventIdx]) {
          progressEvent(Mathf.RoundToInt(eventsOnProgress[eventIdx] * 100), currentTime());
          eventIdx++;
        }

        sceneLoadProgress(asyncOp.progress);
        yield return null;
      }
      progressEvent(100, currentTime());
    }

    static IEnumerator mainLoaded(Main main, StageReporting<InitStageName> stageReporting) {
      stageReporting.start(InitStageName.MiscInit);
      yield return null;

      // Init water splash gameobjects
      WaterSplash.init(main.splashGo, main.smokeGo);

      AudioPlayer.init(new AudioPlayer(main.audioBinding));

      initGiftiz();

      stageReporting.finish(InitStageName.MiscInit);
    }

    static void initGiftiz()
    {
    }

    Option<string> stageNameToText(InitStageName stageName) =>
      texts.stageTexts.collectFirst(t => (t.stage == stageName).opt(t.text));
  }
}
