using System.Collections.Generic;
using Assets.Code.Ads;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Daily;
using Assets.Code.Experience;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.CarCustomization;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Lottery;
using Assets.Code.Screens.Shop;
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
    /// <summary>
    /// The car customization screen: there only when the game's data has its prefabs and the
    /// config has its settings.
    /// </summary>
    public readonly Option<LazyVal<CarCustomizationScreen.Init>> customizationScreenOpt;

    public ScreensInitPartFKR(ScreensInitPartArgsFKR args) : this(args, screens(args)) {}

    ScreensInitPartFKR(
      ScreensInitPartArgsFKR args,
      Tpl<LazyVal<ShopScreen.Init>, LazyVal<LotteryScreen.Init>> screens
    ) : base(args.baseArgs, new [] {
      screens._1.upcast<ShopScreen.Init, IScreen<ScreensEnum>>(),
      screens._2.upcast<LotteryScreen.Init, IScreen<ScreensEnum>>()
    }) {
      fkrArgs = args;
      shopScreen = screens._1;
      lotteryScreen = screens._2;
      var baseArgs = args.baseArgs;
      customizationScreenOpt = args.data.customizationData.zip(args.gameConfig.carCustomization).map(t =>
        F.loggedLazy("CarCustomizationScreen", () => new CarCustomizationScreen.Init(
          t._1.customizationPrefabs.screenPrefab.prefab.clone(), t._2, baseArgs.carMaterialFactory,
          baseArgs.mainArgs.unlockedFeatures.unlockedAllWorldsAndCars
        ))
      );
    }

    static Tpl<LazyVal<ShopScreen.Init>, LazyVal<LotteryScreen.Init>> screens(ScreensInitPartArgsFKR args) {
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
      return F.t(shop, lottery);
    }

    protected override Option<ShopDialog> createShopDialog() => fkrArgs.createShopDialog.some();
    protected override Option<VirtualCoinsModule.Init> maybeCoinsModuleOpt => fkrArgs.coinsModule.some();
    protected override Option<VirtualPremiumCurrencyModule.Init> maybePremiumCurrencyModuleOpt =>
      fkrArgs.premiumCurrencyModuleOpt;
    protected override Option<LevelUpModule.Init> levelUpModule => fkrArgs.levelUpModule;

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
  }
}
