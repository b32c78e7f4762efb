using System;
using System.Collections;
using System.Diagnostics;
using System.Linq;
using Assets.Code.Configuration;
using Assets.Code.GameType;
using Assets.Code.Screens.Events;
using Assets.modules.legal_gates;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.Services;
using com.beltelor.ObroVia.user_consent;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Code.Init {
  /// <summary>The start half of the loader: from the first frame to the main controller.</summary>
  public partial class Loader {
    public void Start() {
      total.Start();
      status.text = texts.startInitialization;
      if (packetZoomUsed.getOrElse(false)) initPacketZoom();

      var loaderScene = gameObject.scene;
      // The device's own country lookup may never answer (there is none off Android): it gets a
      // short while, and the game goes on without it.
      LORVARELGeocoder.instance.geocode()
        .timeout(Duration.fromSeconds(waitForLocalGeocodingTimeout))
        .onComplete(result => afterGeocoding(result.rightValue.flatten(), loaderScene));
    }

    static readonly PrefVal<uint> sessionNumberPV = PrefVal.player.uinteger("session-number", 0);

    /// <summary>Counts this start; the first one is 1.</summary>
    static SessionNumber nextSessionNumber() {
      sessionNumberPV.value++;
      return new SessionNumber(sessionNumberPV.value);
    }

    IEnumerator initialize(
      InitData initData, Promise<Fn<CurrentScreenInfo>> screenDataP, Scene loaderScene,
      DataCollectionConsent consent, GamePrefs gamePrefs, Future<Unit> waitForCompletion
    ) {
      var analytics = initData.analytics;
      slider.gameObject.SetActive(true);
      loadProgress(texts.startInitialization.some());

      onBootup(analytics, LegalGatesInitProcess.age.value, consent, nextSessionNumber());

      // Configs are asked for first, so they load while the main scene does.
      var immediateConfig = gameCfgVer.map(ver => ObroViaLoader.startFetchConfigsImmediate(
        ver.version, ver.subversion, initData.deviceGeocoding, configFetchMaxTime, Log.@default
      ));

      yield return loadMain();
      loadProgress(Option<string>.None);

      var main = SceneManager.GetSceneByPath(mainScene.sceneName)
        .GetRootGameObjects()
        .Select(go => go.GetComponentInChildren<Main>())
        .FirstOrDefault(m => m != null);
      if (main == null) {
        Log.d.error($"[{nameof(Loader)}] No {nameof(Main)} in scene {mainScene.sceneName}");
        yield break;
      }
      setOptimizedDefaultUIShader(main.optimizedUIDefaultShader);

      var stageStarted = new Stopwatch();
      var stageReporting = new StageReporting<InitStageName>(
        stage => {
          stageStarted.Restart();
          loadProgress(stageNameToText(stage));
        },
        stage => registerTime(
          stage.ToString(), new Duration((int) stageStarted.ElapsedMilliseconds), stageStr: null
        )
      );
      yield return mainLoaded(main, stageReporting);

      // The configs are waited for no longer than their fetch time allows.
      foreach (var cfg in immediateConfig) {
        while (!cfg.future.value.isSome) yield return null;
      }
      var ipGeocoding = serverIpGeocoding(immediateConfig);
      if (Log.d.isDebug()) Log.d.debug($"{nameof(ipGeocoding)}: {ipGeocoding}");
      // No experiment is run by this build.
      initData.experimentNameP.tryComplete(Option<string>.None);

      // The splash logos are shown to their end.
      while (!waitForCompletion.value.isSome) yield return null;

      status.text = texts.loaded;
      slider.value = 1;
      loaderAudioListener.enabled = false;
      controllerMouseCursorInLoader.value = true;
      // The cursor goes on over the main scene's canvas.
      if (canvasRx != null) canvasRx.value = main.canvas;

      // The game's config holds both its common part and its game type's part.
      var gameConfig = immediateConfig
        .flatMap(cfg => cfg.future.value.flatMap(_ => _.rightValue))
        .flatMap(json => Config.parseJson(json.jsonWithUrl.json).rightValue);
      var gameConfigCommonOpt = gameConfig.flatMap(cfg => cfg.eitherAs(GameConfigCommon.parser).rightValue);
      if (gameConfigCommonOpt.isNone) {
        Log.d.error($"[{nameof(Loader)}] No game config, the game can't start");
        yield break;
      }

      // The main controller hands back what to run once the loader is gone.
      var onInitializationFinishedF = Future<Action>.async(out var onInitializationFinishedP);
      var args = mainControllerInitArgs(
        main, initData, gameConfigCommonOpt.get,
        ObroViaLoader.lorvarelConfig(
          initData.deviceGeocoding, consent.ageRef.value,
          Duration.fromSeconds(waitForBackgroundFetchForCaching), analytics, Log.@default
        ),
        ObroViaLoader.xpromoConfig(analytics, Log.@default),
        stageReporting, onInitializationFinishedP, screenDataP, consent, gamePrefs,
        gameConfig.flatMap(cfg => cfg.eitherAs(FKRsGameConfig.parser).rightValue).flatMap(_ => _.carCustomization)
      );
      var init = main.gameData switch {
        DataForGameTypeFKR fkrData =>
          gameConfig.flatMap(cfg => cfg.eitherAs(FKRsGameConfig.parser).rightValue).fold<IEnumerator>(
            () => { Log.d.error($"[{nameof(Loader)}] No FKRs game config, the game can't start"); return null; },
            fkrConfig => MainControllerFKRs.init(args, fkrConfig, fkrData)
          ),
        DataForGameTypePony ponyData => MainControllerPony.init(args, ponyData),
        _ => unknownFlavor<IEnumerator>()
      };
      if (init == null) yield break;
      yield return init;

      SceneManager.UnloadSceneAsync(loaderScene.name);
      foreach (var onFinished in onInitializationFinishedF.value) onFinished();
    }
  }
}
