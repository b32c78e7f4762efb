/*
 * Sets up the FKRs game type at startup. It builds notification handling, the ads part, the coins
 * and optional premium currency modules, level-up data, and leaderboard and achievement submission
 * from the init args, game config and game data. It then passes the generic init three factories,
 * for the ads, screens and purchases parts. The purchases factory receives the finished screens
 * part. The currency modules, the selected-car ref, the buy-currency subject and the plus-icon
 * promise are shared between these parts, and most subscriptions live as long as
 * args.commonArgs.tracker.
 */
using System;
using System.Collections;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Daily;
using Assets.Code.Experience;
using Assets.Code.GameType;
using static Assets.Code.GameType.CurrencyModule;
using Assets.Code.Init.LocalNotification;
using Assets.Code.Init.Wires;
using Assets.Code.Models;
using Assets.Code.Screens.Shop;
using Assets.Code.Weapons;
using Code.Screens.Forwarded;
using JetBrains.Annotations;
using Assets.modules.module_sounds;
using com.beltelor.ObroVia.LocalNotifications;
using com.beltelor.ObroVia.beltarix;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.ObroVia.u3d_gps_bridge;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.unity_serialization;
using com.beltelor.u3d_gps_bridge;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.tlpiab;
using UnityEngine;

namespace Assets.Code.Init {
  /// <summary>
  /// Binds the generic MainController to the FKRs ads, screens and purchases parts; its only
  /// behaviour is the static setup below.
  /// </summary>
  public class MainControllerFKRs : MainController<
    AdsInitPartFKRs, ScreensInitPartFKR, PurchasesInitPartFKRs
  > {
    /// <summary>
    /// A coroutine whose steps are the ones the base init yields; everything before the final call
    /// runs synchronously when the enumerator is first advanced.
    /// </summary>
    public static IEnumerator init(
      MainControllerInitArgs args, FKRsGameConfig gameConfig, DataForGameTypeFKR gameData
    ) {
      var notifications = LocalNotifications.createInstance();
      // Every received notification is logged at debug level, but an "opened" analytics event is
      // sent only when the scheduler recognises its user data as one of its own.
      notifications.receivedNotifications.subscribe(
        args.commonArgs.tracker,
        notification => {
          // The check keeps the string concatenation from running when debug logging is off.
          if (Log.d.isDebug()) {
            Log.d.debug("Notification received: " + notification.asString());
          }
          if (LocalNotificationScheduler.checkUserDataIsLocalNotification(notification.userData))
            args.analytics.report(new AE_LocalNotificationOpened(
              id: new LocalNotificationId(notification.id),
              at: DateTime.Now,
              userData: notification.userData
            ));
        }
      );
      var adsInitPart = new AdsInitPartFKRs(new AdsInitPartArgs(
        args.offerwall,
        args.ads,
        args.analytics,
        args.gameConfigCommon,
        args.adsDisabled,
        args.ggPromotion,
        args.welvinorApi
      ),
        wModels: args.commonArgs.modelsInitPart.wModels,
        gameConfig
      );
      var gameState = new FKRsStateModel(args.analytics);
      // With no IAP present this is a constant false; otherwise it is true only when the option is
      // Some(Some(_)) once flattened, so Some(None) also counts as unsupported.
      IRxVal<bool> billingSupported = args.iab.fold(RxVal.cached(false), _ => _.billingSupported.toRxVal()
        .map(opt => opt.flatten().isSome));
      var selectedCar = RxRef.a<Option<CarsSkinModel>>(F.none_);
      // Reads false until the promise is completed; the screens part receives the promise through
      // createScreensInitPartArgsFkr.
      var disableCurrencyViewPlusIcon =
        Future<IRxVal<bool>>.async(out var disableCurrencyViewPlusIconPromise).toRxVal(false);
      // The plus icon is enabled only when all three inputs hold; e.g. billing true, icon not
      // disabled, canBuyCoins false gives false.
      IRxVal<bool> combineWithCanBuy(bool isPremiumCurrency) => RxValOps.zip(
        billingSupported,
        disableCurrencyViewPlusIcon,
        isPremiumCurrency
          ? args.unlockedFeatures.canBuyPremiumCurrency
          : args.unlockedFeatures.canBuyCoins,
        (_billingSupported, _disableCoinsViewPlusIcon, canBuyCurrency) =>
          _billingSupported &&
          !_disableCoinsViewPlusIcon &&
          canBuyCurrency
      );
      var coinsCurrencyModule = new VirtualCoinsModule.Init(
        gameData.currencyModule.coinsModule,
        args.additionalButtonsPanel,
        args.canvasTransform,
        combineWithCanBuy(false),
        new GameCoinsModel(args.commonArgs.tracker)
      );
      // Built only when the game data carries a premium currency module; otherwise it stays None
      // through the shop dialog, screens and purchases parts.
      var premiumCurrencyModuleOpt = gameData.currencyModule.premiumCurrencyModuleOpt.value
        .map(module => new VirtualPremiumCurrencyModule.Init(
          module,
          args.additionalButtonsPanel,
          args.canvasTransform,
          combineWithCanBuy(true),
          new PremiumCurrencyModel()
        ));
      // Submits a score through emissions of the zipped stream, and signed-in values of false are
      // filtered out before the zip, so nothing is sent while the player is signed out.
      void autoCommitLeaderboard(
        LeaderboardId leaderboardId, com.beltelor.TLPLib.Reactive.IObservable<float> score
      ) {
        args.gpsBinding.signedIn
          .filter(signedIn => signedIn)
          .zip(score, (_, _score) => _score)
          .subscribe(args.commonArgs.tracker, _score => { args.gpsBinding.submitScore(leaderboardId, _score); });
      }
      // Iterating an Option runs the body zero or one time, so a missing config or leaderboard id
      // simply skips the subscription.
      foreach (var leaderboardId in args.leaderboardsAchievementsOpt.flatMap(_ => _.leaderboards.maxCoinsId.value)) {
        autoCommitLeaderboard(leaderboardId, coinsCurrencyModule.model.savedRx.map(_ => (float) _));
      }
      foreach (var leaderboardId in args.leaderboardsAchievementsOpt.flatMap(_ => _.leaderboards.totalCoinsOverLifetimeId.value)) {
        autoCommitLeaderboard(leaderboardId, coinsCurrencyModule.model.totalCoinsOverLifetime.map(_ => (float) _));
      }
      
      
      // Level-up exists only when both the level-up module and weapon data are present; the
      // SolvoNor variant also gets the premium currency module, car material factory and selected
      // car.
      var levelUpData = gameData.maybeLevelUpModule.zip(args.commonArgs.modelsInitPart.weaponData)
        .map(tpl => {
          var (module, weaponData) = tpl;
          // Arms are tried in order; the SolvoNor arm must stay above the catch-all, or every
          // module would get the plain LevelUpModule.Init.
          return module switch {
            SolvoNorLevelUpModule solvoNorModule => new SolvoNorLevelUpModule.Init(
              solvoNorModule, weaponData,
              args.additionalButtonsPanel,
              premiumCurrencyModuleOpt.get,
              args.commonArgs.carMaterialFactory,
              selectedCar
            ),
            _ => new LevelUpModule.Init(module, args.additionalButtonsPanel)
          };
        });
      // One subscription per level achievement; e.g. an achievement at level 10 is submitted on
      // every emission where the player level is 12.
      foreach (var levelUpDataInit in levelUpData)
        foreach (var expLevelAchievement in args.leaderboardsAchievementsOpt.fold(
          ImmutableArray<ExpLevelAchievement>.Empty, _ => _.achievements.expLevelReached.ToImmutableArray()
        )) {
          args.gpsBinding.signedIn
            .filter(_ => _)
            .zip(levelUpDataInit.playerLevelView, (a, level) => level)
            .filter(_ => _ >= expLevelAchievement.level)
            .subscribe(args.commonArgs.tracker, _ => { args.gpsBinding.submitAchievement(expLevelAchievement.gpsId); });
        }
      var dailyRewardsModel = gameState.dailyRewardsModel;
      // The cloned daily-rewards object is used both for the notification texts below and by the
      // screens part.
      var dailyRewards = gameData.currencyModule.dailyRewards.prefab.clone(parent: args.screens.transform);
      var wModels = args.commonArgs.modelsInitPart.wModels;
      // Skips the current total so that only newly completed levels report; 5, 10 and 15 trigger
      // the event, 7 does not.
      wModels.totalLevelsCompleted().subscribeWithoutEmit(args.commonArgs.tracker,
        levelNumber => {
          if (levelNumber % 5 == 0) {
            args.analytics.report(new AE_FBCampaignLevelCompleted(levelNumber));
          }
        });
      // The unlock check runs once here at startup, and only when weekly world unlocks are
      // enabled.
      if (args.unlockedFeatures.weeklyWorldUnlock)
        WorldUnlocker.unlockWorldIfNeeded(wModels);
      Settings.localNotificationsEnabled.subscribe(
        args.commonArgs.tracker,
        on => {
          if (on) {
            // Cancelling both scheduled notifications before rescheduling keeps an earlier
            // schedule from being left alongside the new one.
            notifications.cancelNotification(LocalNotificationScheduler.DAILY_REWARD);
            notifications.cancelNotification(LocalNotificationScheduler.WORLD_UNLOCK);
            // One world-unlock notification is scheduled per result that
            // WorldUnlocker.needNotification yields.
            if (args.unlockedFeatures.weeklyWorldUnlock)
              foreach (var res in WorldUnlocker.needNotification(wModels))
                res.ua((unlockTime, unlockWorld) =>
                  LocalNotificationScheduler.scheduleUnlockWorldNotification(
                    notifications, unlockTime, unlockWorld.binding.notificationTexts, Log.@default, args.analytics
                  )
                );
            // Scheduled at the model's next-reward time, using the texts from the cloned
            // daily-rewards object.
            LocalNotificationScheduler.scheduleDailyRewardNotification(
              notifications, dailyRewardsModel.nextRewardAvailableAt, 
              dailyRewards.notificationTexts, Log.@default, args.analytics);
          }
          else {
            // Turning the setting off removes every pending local notification, not only the two
            // kinds scheduled here.
            notifications.cancelAll();
          }
        }
      );
      // Reports a._2, the second element of each change pair, and not the value at subscription
      // time.
      Assets.modules.module_sounds.AudioSettings.soundsEnabled.changes()
        .subscribe(args.commonArgs.tracker, a => {
          args.analytics.report(new AE_Settings(AE_Settings.Type.Sound, a._2));
        });
      Assets.modules.module_sounds.AudioSettings.musicEnabled.changes()
        .subscribe(args.commonArgs.tracker, a => {
          args.analytics.report(new AE_Settings(AE_Settings.Type.Music, a._2));
        });
      // The controller is created only when the lazy value is first read through the screens args,
      // so it is not built when that read never happens.
      var carUnlocksController = F.lazy(() => new CarUnlocksController(
        gameConfig.carSelectCfg.newCarUnlockingModel,
        areThereLockedCars: () => args.commonArgs.modelsInitPart.allCars.models.Any(car => !car.isUnlocked.value),
        notifications: notifications,
        analytics: args.analytics
      ));
      // collect keeps only the Some values of billingSupported before the result is extracted for
      // the shop dialog.
      var iabSupportedF = args.iab
        .map(_ => _.billingSupported.collect(iabOpt => iabOpt))
        .extract();
      // Shop dialogs push buy-currency presses into this subject and the purchases part receives
      // the same instance.
      var buyCurrencyButtonPressed = new Subject<PurchasesInitPartFKRs.BuyingCurrency>();
      // The factories depend on each other: the screens factory gets the selected world and the
      // ads part, and the purchases factory gets the built screens part for its shop screen.
      return init(
        args.commonArgs,
        () => adsInitPart,
        (selectedWorld, ads) => new ScreensInitPartFKR(createScreensInitPartArgsFkr(
          args, gameConfig, gameData, selectedWorld, ads, carUnlocksController, gameState, levelUpData,
          gameData.currencyModule.lotteryScreen, dailyRewards, disableCurrencyViewPlusIconPromise,
          createShopDialog: (screen, parent, onPurchaseSuccess) => new ShopDialogBinding.Init(
            gameData.currencyModule.shopDialog.prefab.clone(parent: parent),
            screen,
            iabSupportedF,
            coinsCurrencyModule,
            premiumCurrencyModuleOpt,
            gameData.gameIAPs.expBoostIapOpt.value,
            buyCurrencyButtonPressed,
            onPurchaseSuccess,
            args.adsDisabled,
            adsInitPart.rewardedAds,
            gameConfig.coins.coinsToGiveForWatchedRewardedAd,
            args.analytics,
            args.eventStream,
            args.dialogFactory
          ),
          buyBoxButton: F.loggedLazy("BuyBoxButton", () => new BuyBoxButton.Init(
            gameData.currencyModule.lotteryButton.prefab.clone(parent: args.additionalButtonsPanel),
            coins: coinsCurrencyModule.model.rx,
            lotteryBoxPrice: gameConfig.coins.lottery.boxPrice,
            freeBoxes: gameState.gameFreeBoxes.rxBoxes
          )),
          coinsCurrencyModule,
          premiumCurrencyModuleOpt,
          selectedCar
        )),
        screensPart => new PurchasesInitPartFKRs(
          new PurchasesInitPartArgs(
            args,
            iab: gameData.gameIAPs,
            screensPart
          ),
          gameConfig,
          buyCurrencyButtonPressed, screensPart.shopScreen,
          coinsCurrencyModule,
          premiumCurrencyModuleOpt
        )
      );
    }

    #region Init

    /// <summary>
    /// Packs the common screens args and the FKRs-specific pieces into one nested argument object
    /// without creating anything itself.
    /// </summary>
    private static ScreensInitPartFKR.ScreensInitPartArgsFKR createScreensInitPartArgsFkr(
      MainControllerInitArgs args,
      FKRsGameConfig gameConfig,
      DataForGameTypeFKR gameData,
      IRxRef<WorldModel> selectedWorld,
      AdsInitPartFKRs ads,
      LazyVal<CarUnlocksController> carUnlocksController,
      FKRsStateModel gameState,
      Option<LevelUpModule.Init> levelUpModule,
      LotteryScreenPrefab lotteryScreen,
      DailyRewards dailyRewards,
      Promise<IRxVal<bool>> disableCurrencyViewPlusIconPromise,
      ScreensInitPart.ShopDialog createShopDialog,
      LazyVal<BuyBoxButton.Init> buyBoxButton,
      VirtualCoinsModule.Init coinsModule,
      Option<VirtualPremiumCurrencyModule.Init> premiumCurrencyModuleOpt,
      IRxRef<Option<CarsSkinModel>> selectedCar
    ) {
      // The car-unlock controller is wrapped in Some and the cars button is always shown for this
      // game type.
      return new ScreensInitPartFKR.ScreensInitPartArgsFKR(new ScreensInitPartArgs(
          args,
          data: gameData,
          selectedWorld,
          ads,
          gameConfig,
          additionalArgsPrefab: carUnlocksController.some(),
          showCarsButton: true,
          allCars: args.commonArgs.modelsInitPart.allCars,
          leaderboardsAchievementsOpt: args.leaderboardsAchievementsOpt,
          welvinorApi: args.welvinorApi,
          selectedCar
        ),
        data: gameData,
        gameConfig,
        gameState,
        lotteryScreen,
        dailyRewards,
        disableCurrencyViewPlusIcon: disableCurrencyViewPlusIconPromise,
        buyBoxButton,
        createShopDialog,
        levelUpModule,
        coinsModule,
        premiumCurrencyModuleOpt
      );
    }
    #endregion
  }
}
