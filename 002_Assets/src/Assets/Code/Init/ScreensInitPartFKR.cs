using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Ads;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Daily;
using Assets.Code.Experience;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.CarCustomization;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Lottery;
using Assets.Code.Screens.Shop;
using Assets.Code.Weapons;
using Assets.modules.screen_controller;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Components.MouseCursor;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.user_consent;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Utilities;
using UnityEngine;
using static Assets.Code.GameType.CurrencyModule;

namespace Assets.Code.Init {
  /// <summary>Screens part of the FKRs game type: the common screens plus its currency screens.</summary>
  public class ScreensInitPartFKR : ScreensInitPart {
    public class ScreensInitPartArgsFKR {
      public readonly ScreensInitPartArgs baseArgs;
      public readonly DataForGameTypeFKR data;
      public readonly FKRsGameConfig gameConfig;
      public readonly FKRsStateModel gameState;
      public readonly LotteryScreenPrefab lotteryScreen;
      public readonly DailyRewards dailyRewards;
      public readonly Promise<IRxVal<bool>> disableCurrencyViewPlusIcon;
      public readonly LazyVal<BuyBoxButton.Init> buyBoxButton;
      public readonly ShopDialog createShopDialog;
      public readonly Option<LevelUpModule.Init> levelUpModule;
      public readonly VirtualCoinsModule.Init coinsModule;
      public readonly Option<VirtualPremiumCurrencyModule.Init> premiumCurrencyModuleOpt;

      public ScreensInitPartArgsFKR(
        ScreensInitPartArgs baseArgs, DataForGameTypeFKR data, FKRsGameConfig gameConfig,
        FKRsStateModel gameState, LotteryScreenPrefab lotteryScreen, DailyRewards dailyRewards,
        Promise<IRxVal<bool>> disableCurrencyViewPlusIcon, LazyVal<BuyBoxButton.Init> buyBoxButton,
        ShopDialog createShopDialog, Option<LevelUpModule.Init> levelUpModule,
        VirtualCoinsModule.Init coinsModule, Option<VirtualPremiumCurrencyModule.Init> premiumCurrencyModuleOpt
      ) {
        this.baseArgs = baseArgs;
        this.data = data;
        this.gameConfig = gameConfig;
        this.gameState = gameState;
        this.lotteryScreen = lotteryScreen;
        this.dailyRewards = dailyRewards;
        this.disableCurrencyViewPlusIcon = disableCurrencyViewPlusIcon;
        this.buyBoxButton = buyBoxButton;
        this.createShopDialog = createShopDialog;
        this.levelUpModule = levelUpModule;
        this.coinsModule = coinsModule;
        this.premiumCurrencyModuleOpt = premiumCurrencyModuleOpt;
      }

      public override string ToString() =>
        $"{nameof(ScreensInitPartArgsFKR)}({nameof(baseArgs)}: {baseArgs}, {nameof(gameConfig)}: {gameConfig})";
    }

    readonly ScreensInitPartArgsFKR fkrArgs;
    public readonly LazyVal<ShopScreen.Init> shopScreen;
    public readonly LazyVal<LotteryScreen.Init> lotteryScreen;
    public readonly LazyVal<BuyBoxScreen.Init> buyBoxScreen;
    public readonly LazyVal<DailyRewards.Init> dailyRewards;
    /// <summary>
    /// The car customization screen: there only when the game's data has its prefabs and the
    /// config has its settings.
    /// </summary>
    public readonly Option<LazyVal<CarCustomizationScreen.Init>> customizationScreenOpt;
    /// <summary>The weapon upgrade screen: there only with weapons, a SolvoNor level-up and gems.</summary>
    readonly Option<LazyVal<WeaponUpgradeScreen.Init>> weaponUpgradeScreenOpt;

    public ScreensInitPartFKR(ScreensInitPartArgsFKR args) : this(args, screens(args), weaponUpgradeScreen(args)) {}

    ScreensInitPartFKR(
      ScreensInitPartArgsFKR args,
      Tpl<LazyVal<ShopScreen.Init>, LazyVal<LotteryScreen.Init>, LazyVal<BuyBoxScreen.Init>, LazyVal<DailyRewards.Init>> screens,
      Option<LazyVal<WeaponUpgradeScreen.Init>> weaponUpgradeScreen
    ) : base(args.baseArgs, new [] {
      screens._1.upcast<ShopScreen.Init, IScreen<ScreensEnum>>(),
      screens._2.upcast<LotteryScreen.Init, IScreen<ScreensEnum>>(),
      screens._3.upcast<BuyBoxScreen.Init, IScreen<ScreensEnum>>(),
      screens._4.upcast<DailyRewards.Init, IScreen<ScreensEnum>>()
    }.Concat(weaponUpgradeScreen.map(_ => _.upcast<WeaponUpgradeScreen.Init, IScreen<ScreensEnum>>()))) {
      fkrArgs = args;
      shopScreen = screens._1;
      lotteryScreen = screens._2;
      buyBoxScreen = screens._3;
      dailyRewards = screens._4;
      weaponUpgradeScreenOpt = weaponUpgradeScreen;
      var baseArgs = args.baseArgs;
      customizationScreenOpt = args.data.customizationData.zip(args.gameConfig.carCustomization).map(t =>
        F.loggedLazy("CarCustomizationScreen", () => new CarCustomizationScreen.Init(
          t._1.customizationPrefabs.screenPrefab.prefab.clone(), t._2, baseArgs.carMaterialFactory,
          baseArgs.mainArgs.unlockedFeatures.unlockedAllWorldsAndCars
        ))
      );
    }

    static Tpl<LazyVal<ShopScreen.Init>, LazyVal<LotteryScreen.Init>, LazyVal<BuyBoxScreen.Init>, LazyVal<DailyRewards.Init>> screens(
      ScreensInitPartArgsFKR args
    ) {
      var baseArgs = args.baseArgs;
      // The shop screen is a plain holder: its dialog comes from the game type's shop dialog.
      var shop = F.loggedLazy("ShopScreen", () => {
        var go = new GameObject(nameof(ShopScreen));
        go.transform.SetParent(baseArgs.screens.transform, false);
        return new ShopScreen.Init(
          go.AddComponent<ShopScreen>(), args.createShopDialog, baseArgs.eventStream,
          baseArgs.adsPart.ads, args.coinsModule, args.premiumCurrencyModuleOpt
        );
      });
      var lottery = F.loggedLazy("LotteryScreen", () => new LotteryScreen.Init(
        args.lotteryScreen.prefab.clone(), args.coinsModule.model, args.coinsModule.view.strict,
        args.gameConfig.coins.lottery, args.gameState.gameFreeBoxes, baseArgs.eventStream,
        baseArgs.selectedWorld, baseArgs.carMaterialFactory
      ));
      var buyBox = F.loggedLazy("BuyBoxScreen", () => new BuyBoxScreen.Init(
        args.data.currencyModule.buyBoxScreen.prefab.clone(), args.gameConfig.coins.lottery.boxPrice, baseArgs.eventStream
      ));
      // The daily rewards' screen is the one cloned by the main controller, which also schedules its notification.
      var daily = F.loggedLazy("DailyRewards", () => new DailyRewards.Init(
        args.dailyRewards, args.gameState, args.coinsModule.view.strict, args.coinsModule.model, args.buyBoxButton.strict,
        args.coinsModule.collectSound, baseArgs.eventStream, args.data.voiceOver.flatMap(sm => sm.getBackForMoreCoinsSound),
        args.coinsModule.pool, baseArgs.adsPart.rewardedAds, args.data.freeCoinsPopup, baseArgs.wModels,
        baseArgs.analytics, args.data.dailyCarRewardEnabled
      ));
      return F.t(shop, lottery, buyBox, daily);
    }

    static Option<LazyVal<WeaponUpgradeScreen.Init>> weaponUpgradeScreen(ScreensInitPartArgsFKR args) {
      var baseArgs = args.baseArgs;
      return baseArgs.mainArgs.commonArgs.modelsInitPart.weaponData
        .zip(args.levelUpModule.flatMap(_ => F.opt(_ as SolvoNorLevelUpModule.Init)))
        .zip(args.premiumCurrencyModuleOpt, (t, gems) => F.loggedLazy("WeaponUpgradeScreen", () => new WeaponUpgradeScreen.Init(
          t._1.weaponUpgradeScreen.clone(), t._1.weapons, t._2, gems, baseArgs.dialogFactory,
          baseArgs.carMaterialFactory, baseArgs.eventStream, baseArgs.adsPart.rewardedAds
        )));
    }

    /// <summary>
    /// The shop opens on its gems when more are needed; the weapon upgrade screen shows the selected
    /// car and plays the next level from it.
    /// </summary>
    protected override Option<GameUsableScreen> gameTypeScreen(ScreensEnum screenType) {
      switch (screenType) {
        case ScreensEnum.Shop:
          return F.some<GameUsableScreen>(new ShopScreen.Init.InitEphemeral(shopScreen.strict, ShopScreen.Init.ShopTab.Gems));
        case ScreensEnum.WeaponsUpgrade:
          return weaponUpgradeScreenOpt.map(screen => (GameUsableScreen) new WeaponUpgradeScreen.Init.Refresh(
            screen.strict, selectedCar.value.getOrElse(args.allCars.models[0]), NextLevelClicked
          ));
        default: return F.none_;
      }
    }

    protected override Option<ShopDialog> createShopDialog() => fkrArgs.createShopDialog.some();
    protected override Option<VirtualCoinsModule.Init> maybeCoinsModuleOpt => fkrArgs.coinsModule.some();
    protected override Option<VirtualPremiumCurrencyModule.Init> maybePremiumCurrencyModuleOpt =>
      fkrArgs.premiumCurrencyModuleOpt;
    protected override Option<LevelUpModule.Init> levelUpModule => fkrArgs.levelUpModule;

    /// <summary>
    /// A car chosen is dressed up first where the game has the customization screen: play goes on
    /// to the level select, back returns to the car select, and the parts picked stay on the car.
    /// </summary>
    protected override void carChosen(CarsSkinModel car) {
      foreach (var customization in customizationScreenOpt) {
        CarCustomizationScreen.Init.RefreshInit refresh = null;
        refresh = new CarCustomizationScreen.Init.RefreshInit(customization.strict, car, result => {
          car.updateCar(result.parts);
          refresh.Dispose();
          if (result.goToPlay) sc.replaceCurrentScreen(base.screens.levelSelect.strict.value);
        });
        sc.goToNextScreen(refresh);
        return;
      }
      base.carChosen(car);
    }

    public override void init(
      Camera canvasCamera, ControllerMouseCursor.Init controllerMouseCursor,
      IRxRef<bool> cmcInScreens, Promise<Fn<CurrentScreenInfo>> screenDataP,
      ITiming timing, IRxVal<bool> subscribedToValsaViaKids,
      IRxRef<float> cameraBackgroundScale, DataCollectionConsent lawSet
    ) {
      base.init(
        canvasCamera, controllerMouseCursor, cmcInScreens, screenDataP, timing, subscribedToValsaViaKids,
        cameraBackgroundScale, lawSet
      );
      // The currency views' plus icon leads to the shop: it is off while the shop is shown.
      fkrArgs.disableCurrencyViewPlusIcon.complete(sc.active.map(screen => screen.screenType == ScreensEnum.Shop));
      // Each screen says whether the coins, the premium currency and the experience show on it.
      IRxVal<bool> shown(Fn<IScreenWithCoinsView, IRxVal<bool>> view) =>
        sc.active.flatMap(screen => screen.asScreenWithCoinsView.fold(RxVal.cached(false), view));
      shown(v => v.coinsViewEnabled).subscribe(tracker, fkrArgs.coinsModule.view.strict.setActive);
      foreach (var premium in fkrArgs.premiumCurrencyModuleOpt)
        shown(v => v.premiumCurrencyViewEnabled).subscribe(tracker, premium.view.strict.setActive);
      foreach (var levelUp in fkrArgs.levelUpModule) shown(v => v.expViewEnabled).subscribe(tracker, levelUp.setExpBindingActive);
      foreach (var freeCoins in fkrArgs.data.freeCoinsButton) addFreeCoinsButton(freeCoins);

      // The lottery's button shows on the screens the config names and opens the box to buy.
      var buyBoxButton = fkrArgs.buyBoxButton.strict;
      var screensToShowBuyBox = fkrArgs.gameConfig.coins.screensToShowBuyBox;
      sc.active.subscribe(tracker, screen => buyBoxButton.isActive.value = screensToShowBuyBox.Contains(screen.screenType));
      buyBoxButton.uiClick.subscribe(tracker, _ => {
        sc.goToNextScreen(buyBoxScreen.strict);
        buyBoxScreen.strict.showAnimated(buyBoxButton.transform, fkrArgs.gameState.gameFreeBoxes.isFreeBoxAvailable);
      });

      // The daily reward, once its day has come, is offered on the way from the start screen to
      // the one that its play button opens, and leads on to that one once claimed.
      var daily = dailyRewards.strict;
      sc.active.changes().subscribe(tracker, change => {
        var next = change._2;
        if (change._1.screenType != ScreensEnum.Start
          || next.screenType != ScreensEnum.WorldSelect && next.screenType != ScreensEnum.CarSelect
          || fkrArgs.gameState.dailyRewardsModel.nextRewardAvailableAt > DateTime.Now) return;
        ASync.NextFrame(() => {
          if (ReferenceEquals(sc.active.value, next)) sc.replaceCurrentScreen(daily.updateForChangeScreen(next));
        });
      });
    }

    /// <summary>
    /// The start screen's free coins: shown while a rewarded ad can be shown, a watched ad gives
    /// the config's coins.
    /// </summary>
    void addFreeCoinsButton(FreeCoinsBindingPrefab prefab) {
      var button = prefab.prefab.clone(parent: base.screens.start.freeCoinsHolder);
      var coins = fkrArgs.gameConfig.coins.coinsToGiveForWatchedRewardedAd.value;
      var placement = RewardedPlacements.GET_FREE_COINS_HOME;
      button.coinText.text = coins.ToString();
      adsPart.rewardedAds.rewardedAdAvailable(placement).map(a => a.isAvailable())
        .subscribe(button.gameObject, button.gameObject.SetActive);
      button.gameObject.uiClick().subscribe(button.gameObject, _ => {
        foreach (var result in adsPart.rewardedAds.showRewarded(base.screens.start.analyticsScreenName(), placement))
          result.videoWatched.onComplete(watched => {
            if (!watched) return;
            fkrArgs.coinsModule.model.value += coins;
            analytics.report(new AE_Coins(true, coins, AE_Coins.Action.WatchAd));
          });
      });
    }

    protected override bool onGameTypeScreenEvent(ScreenEvent evt) {
      switch (evt) {
        case ScreenEventBuyBoxClicked _:
          // A free box or enough coins opens the lottery, whose first box takes them.
          if (fkrArgs.gameState.gameFreeBoxes.isFreeBoxAvailable
            || fkrArgs.coinsModule.model.value >= fkrArgs.gameConfig.coins.lottery.boxPrice) {
            lotteryScreen.strict.play();
            sc.goToNextScreen(lotteryScreen.strict);
          }
          else needMoreCoins();
          return true;
        case ScreenEventNeedMoreCoins _:
          needMoreCoins();
          return true;
        default:
          return false;
      }
    }

    /// <summary>Too few coins: the player is asked whether to buy more, in the shop's coins tab.</summary>
    void needMoreCoins() =>
      BuyBoxScreen.notEnoughCoinsDialog(dialogFactory.strict).onComplete(buy => {
        if (buy) sc.goToNextScreen(new ShopScreen.Init.InitEphemeral(shopScreen.strict, ShopScreen.Init.ShopTab.Coins));
      });
  }
}
