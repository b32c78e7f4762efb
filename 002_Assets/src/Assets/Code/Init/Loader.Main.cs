using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using Assets.Code.Cars.Customizable;
using Assets.Code.Configuration;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using Assets.modules.module_sounds;
using Assets.modules.screen_controller;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.Init;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.ObroVia.tlpiab;
using com.beltelor.ObroVia.tlpiab.subscriptions;
using com.beltelor.ObroVia.u3d_gps_bridge;
using com.beltelor.ObroVia.user_consent;
using com.beltelor.ObroVia.welvinor;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Pools;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Utilities;
using UnityEngine;

namespace Assets.Code.Init {
  public partial class Loader {
    /// <summary>Times the main controller's start in the loader's stopwatch log.</summary>
    class LoaderTiming : ITiming {
      class Scope {
        public readonly string name;
        public readonly Stopwatch watch = Stopwatch.StartNew();
        public uint iterations;
        public Scope(string name) { this.name = name; }
      }

      readonly Loader loader;
      readonly Stack<Scope> scopes = new Stack<Scope>();

      public LoaderTiming(Loader loader) { this.loader = loader; }

      public void openScope(string name) => scopes.Push(new Scope(name));

      public void closeScope() {
        var scope = scopes.Pop();
        var duration = new Duration((int) scope.watch.ElapsedMilliseconds);
        loader.registerTime(
          scope.name, duration,
          stageStr: scope.iterations == 0 ? null : $"stage={duration.millis}ms iterations={scope.iterations}"
        );
      }

      public void scopeIteration() {
        if (scopes.Count != 0) scopes.Peek().iterations++;
      }

      public IDisposable frameScope(string name) {
        openScope(name);
        return new Subscription(closeScope);
      }
    }

    /// <summary>
    /// What the main controller is started with: the main scene's objects, the fetched configs,
    /// the store, the ads and the player's models.
    /// </summary>
    MainControllerInitArgs mainControllerInitArgs(
      Main main, InitData initData, GameConfigCommon gameConfigCommon,
      IDelayedInitSubsystem<LORVARELConfig> lorvarelConfig,
      IDelayedInitSubsystem<TLPXPromoStatefulConfig> xpromoConfig,
      StageReporting<InitStageName> stageReporting,
      Promise<Action> onInitializationFinishedP, Promise<Fn<CurrentScreenInfo>> screenDataP,
      DataCollectionConsent consent, GamePrefs gamePrefs, Option<CarCustomizationCfg> carCustomizationCfg
    ) {
      var analytics = initData.analytics;
      var gameData = main.gameData;
      var timing = new LoaderTiming(this);
      var tracker = new DisposableTracker();
      // The framework's set-up, once the ObroVia config is asked for: screen orientation and sleep,
      // the config's analytics whitelist, Tesonet and the debug console with its tap sequence.
      new ObroVia(
        LORVARELSettings.portrait, lorvarelConfig.future, analytics, LORVARELAnalyticsSettings.instance,
        timing.some<ITiming>(), LORVARELSettings.screenTimeout
      );

      // A build without a store has no in-app billing.
      var iab = GeneratedBuildInfo.iapStore.map(store => {
        var iaps = gameData.allIAPs(store).Select(_ => _.iap).ToImmutableArray();
        // The App Store needs no setup; an Android store is chosen by its public key.
        var os = store.storeKind == IAP.StoreKind.AppleStore
          ? Either<TLPIAB.IOSInitData, TLPIAB.AndroidInitData>.Left(TLPIAB.IOSInitData.instance)
          : Either<TLPIAB.IOSInitData, TLPIAB.AndroidInitData>.Right(new TLPIAB.AndroidInitData(store.publicKey));
        return TLPIAB.create(
          analytics, F.some(new TLPIAB.InitData(os)), iaps,
          initData.sweetPricing.flatMap(sp => sp.toInitialized(store, iaps)), store
        );
      });
      IRxVal<bool> purchased(IAP item) => iab.fold(
        RxVal.cached(false),
        _ => _.billingSupported.toRxVal().flatMap(supported => supported.flatten().fold(
          RxVal.cached(false), s => s.isPurchased(item)
        ))
      );
      // Subscriptions are checked where the build has a handler for its store (Google Play on Android).
      var subscriptions = iab.flatMap(_ => _.billingSupported.value.flatten()).zip(SubscriptionHandler.factory,
        (supported, factory) => factory(
          (IAPStateProvider) supported, gameData.gameIAPs.subscriptionPlans.plan0.uniqueId,
          gameData.gameIAPs.subscriptionPlans.plans, analytics
        ));
      var fullGamePurchased = purchased(gameData.gameIAPs.fullGame);
      var adsDisabled = purchased(gameData.gameIAPs.noAds).zip(fullGamePurchased, F.or2);

      // This build is no pro version, opens its worlds as they are played and has no weekly unlock.
      var unlockedFeatures = new UnlockedFeatures(
        fullGamePurchased, isProVersion: false, allWorldsUnlocked: false, weeklyWorldUnlockEnabled: false,
        Application.platform,
        gameConfigCommon.unlockNextWorldUponFinishingLastLevelOfCurrentWorld
          .getOrElse(new UnlockNextWorldUponFinishingLastLevelOfCurrentWorld(false))
      );

      var leaderboardsAchievementsOpt = main.leaderboardsAchievementsSO.leaderboardsAchievementsOpt.value;
      var gpsBinding = GpsBinding.instance;
      // Cars are customizable when the game's data has the parts and the config their settings: the
      // shared parts are every part of the data, in each of its colours.
      var customizationInitData = gameData.customizationData.zip(carCustomizationCfg).map(t => {
        var parts = t._1.customizationPrefabs.carParts.strict;
        ImmutableList<CarPartModel<B>> models<B>() where B : CarPartBinding => parts.OfType<B>()
          .SelectMany(b => CarPartModel<B>.createAllColorModels(b, F.none<ColorData>(), t._2.partUnlocksForAllCarsCfg))
          .ToImmutableList();
        return new ModelsInitPart.CustomizationInitData(t._2, new CarPartModels(
          models<BodyPartBinding>(), models<WheelPartBinding>(), models<AccessoryPartBinding>()
        ));
      });
      var carSkinModelFactory = CarsSkinModel.createFactory(customizationInitData, fullGamePurchased);
      var modelsInitPart = new ModelsInitPart(
        gameData,
        iab.flatMap(_ => _.billingSupported.value.flatten()).map(_ => (IAPStateProvider) _),
        adsDisabled, analytics, timing, F.none_, unlockedFeatures,
        customizationInitData, carSkinModelFactory,
        gameConfigCommon.worldsDisplayMode, gamePrefs, gpsBinding,
        leaderboardsAchievementsOpt.map(_ => _.achievements)
      );

      var backgroundAudio = main.backgroundAudio;
      var commonArgs = new MainControllerCommonArgs(
        tracker, stageReporting, timing, gameData, main.background, main.menuTerrain,
        new BackgroundMusicPlayer(backgroundAudio.clip, backgroundAudio.volume, backgroundAudio),
        modelsInitPart, main.canvasCamera, controllerMouseCursor, controllerMouseCursorInScreens,
        main.gyroBackgroundParent, main.mainCamera, onInitializationFinishedP, screenDataP,
        subscriptionActive: subscriptions.fold(RxVal.cached(false), _ => _.subscriptionActive), main.carMaterialFactory, carSkinModelFactory,
        main.defaultCarDriveAudio, consent
      );

      // The build's ads come through the Welvinor mediation (Parts: ironsource_mediation, pokkt,
      // zapr); its game balancing variables name the networks to start.
      var welvinorApi = WelvinorAPI.instance;
      welvinorApi.configs.fetch();
      var ads = new AdsSubsystem(welvinorApi.mediation(
        adsDisabled.map(disabled => disabled ? OperationMode.NoAds : OperationMode.AllAds), analytics
      ));

      var dialogFactory = F.lazy(() => new DialogFactory(GameObjectPool.a(
        GameObjectPool.Init<DialogBinding>.withReparenting(
          nameof(DialogFactory), () => Instantiate(gameData.gamePrefabs.dialogPrefab, main.canvasForeground),
          main.canvasForeground
        )
      )));

      return new MainControllerInitArgs(
        main.screens, iab, main.rateUs, main.additionalButtonsPanel, main.offerwallButtonPositions,
        unlockedFeatures, analytics, ads, lorvarelConfig, gameConfigCommon, dialogFactory, xpromoConfig,
        new Subject<ScreenEvent>(), commonArgs,
        // Back presses wait while the loading cover is shown.
        new ScreenController<GameUsableScreen, ScreenEvent, ScreensEnum>.IgnoreBackClicks(
          () => main.loadingCoverBinding.gameObject.activeSelf
        ),
        // This flavour has no promotion.
        F.none_, main.loadingCoverBinding,
        subscriptions, adsDisabled, gpsBinding, main.canvas.transform,
        welvinorApi, leaderboardsAchievementsOpt
      );
    }
  }
}
