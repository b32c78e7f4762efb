using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Ads;
using Assets.Code.Cars.Customizable;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens.Events;
using Assets.modules.module_sounds;
using Assets.modules.screen_controller;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Tween.fun_tween;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Assets.Code.Screens.LevelFinish {
  using com.beltelor.TLPLib.Reactive;
  /// <summary>
  /// A level finished screen that rewards a won level: mostly with coins (as many as the car drove
  /// far, times a random bar), sometimes with a car that is not unlocked yet. Coins can be doubled
  /// by watching a rewarded ad.
  /// </summary>
  public abstract class LevelFinishedScreenWithCoins : LevelFinishedScreen {
    /// <summary>Coins won: the amount, and how full the winnings bar stands (0 to 1).</summary>
    public class CurrencyWinnings {
      public readonly int fullAmount;
      public readonly float percent;

      public CurrencyWinnings(int fullAmount, float percent) {
        this.fullAmount = fullAmount;
        this.percent = percent;
      }

      public override string ToString() =>
        $"{nameof(CurrencyWinnings)}({nameof(fullAmount)}: {fullAmount}, {nameof(percent)}: {percent})";
    }

    /// <summary>A car won.</summary>
    public class CarWinnings {
      public readonly CarsSkinModel car;

      public CarWinnings(CarsSkinModel car) { this.car = car; }

      public override string ToString() => $"{nameof(CarWinnings)}({nameof(car)}: {car})";
    }

    [SerializeField, NotNull] Text _coinAmount;
    [SerializeField, NotNull] CarButtonWon _carWon;
    [SerializeField, NotNull] WatchIncentivizedAdButton _watchIncentivized;

    public Text coinAmount => _coinAmount;

    public new abstract class Init : LevelFinishedScreen.Init {
      const float COIN_TIMER_SECONDS = 1;

      readonly LevelFinishedScreenWithCoins backing;
      protected readonly WorldModel world;
      protected readonly FKRsGameConfig config;
      protected readonly LORVARELAnalytics analytics;
      protected readonly CarMaterialFactory carMaterialFactory;
      protected readonly VirtualCoinsModule.Init coinsModule;
      readonly Option<SoundInfo> watchAdToGetMoreCoinsSound;
      readonly Option<FreeCoinsPopup> freeCoinsPopup;
      protected readonly WatchIncentivizedAdButton.Init watchIncentivizedInit;
      protected readonly RewardedPlacement doubleCoinsPlacement = RewardedPlacements.DOUBLE_LEVEL_FINISH_REWARD;

      readonly IRxRef<Either<CarWinnings, CurrencyWinnings>> _winnings =
        RxRef.a(new Either<CarWinnings, CurrencyWinnings>(new CurrencyWinnings(0, 0)));
      /// <summary>What the level that was shown last was rewarded with.</summary>
      protected IRxVal<Either<CarWinnings, CurrencyWinnings>> winnings => _winnings;

      protected Init(
        LevelFinishedScreenWithCoins backing, IObserver<ScreenEvent> eventStream, WorldModel world,
        FKRsGameConfig config, GameConfigCommon commonConfig, LORVARELAnalytics analytics,
        Option<SoundInfo> watchAdToGetMoreCoinsSound, RewardedAds ads, CarMaterialFactory carMaterialFactory,
        Option<FreeCoinsPopupPrefab> freeCoins,
        Option<VirtualCoinsModule.Init> coinsModuleOpt, Option<VirtualPremiumCurrencyModule.Init> premiumCurrencyModuleOpt,
        Option<Fn<Future<Unit>>> permissionAskerOpt
      ) : base(backing, eventStream, ads) {
        this.backing = backing;
        this.world = world;
        this.config = config;
        this.analytics = analytics;
        this.carMaterialFactory = carMaterialFactory;
        this.watchAdToGetMoreCoinsSound = watchAdToGetMoreCoinsSound;
        // A screen that rewards coins is only made for a game that has them.
        coinsModule = coinsModuleOpt.get;
        freeCoinsPopup = freeCoins.map(prefab => {
          var popup = prefab.prefab.clone(parent: backing.transform);
          popup.gameObject.SetActive(false);
          return popup;
        });
        watchIncentivizedInit = new WatchIncentivizedAdButton.Init(
          backing._watchIncentivized, "level-finished-double-coins", config.levelFinishSettings.finishRewardedCooldown
        );
        worldBoundTracker.track(watchIncentivizedInit);
        watchIncentivizedInit.uiClick.subscribe(worldBoundTracker, _ => {
          foreach (var coins in _winnings.value.rightValue) showAdToDoubleCoin(coins);
        });
      }

      /// <summary>
      /// As the base screen, and after a win the level's winnings are drawn and given before the
      /// buttons show: the coins count up (the ad to double them is offered), or the car won is
      /// shown. Skipping the animation shows the time without the stars.
      /// </summary>
      public void prepareForShowing(
        Either<ExtraLevelId, LevelId> levelId, LevelCompletedFkrData data, bool skipTimeAndStarsAnimation
      ) {
        var common = data.levelCompleteData.commonData;
        prepareForShowing(levelId, data.levelCompleteData);
        backing._carWon.gameObject.SetActive(false);
        watchIncentivizedInit.setActive(false);
        backing._coinAmount.text = "";
        if (!common.state.isWon()) return;

        var finishedTimes = PrefVal.player.uinteger(
          $"level-finished-times-{world.name}-{levelId.fold(extra => extra.prefKey, level => level.value.ToString())}", 0
        );
        finishedTimes.value++;
        var rewards = config.levelFinishSettings;
        var eligibleCars = world.carsSkinModelsWithoutDefaultCars.Where(car => !car.isUnlocked.value).ToList();
        var won = getRandomWinnings(finishedTimes.value, rewards, eligibleCars, () => {
          var bar = rewards.randomBar.random;
          return new CurrencyWinnings(
            Mathf.RoundToInt(common.distance * rewards.coinsPerUnit * bar),
            Mathf.InverseLerp(rewards.randomBar.from, rewards.randomBar.to, bar)
          );
        });
        _winnings.value = won;

        // The winnings come between the level's result and the buttons.
        workflow = () => (
          skipTimeAndStarsAnimation
            ? showCompleteScreen().flatMap(_ => refreshTimers(data.levelCompleteData))
            : showResult(data.levelCompleteData)
        ).flatMap(_ => won.fold(giveCar, giveCoins)).flatMap(_ => showButtonsAndRateUs());
      }

      /// <summary>
      /// A car on the finish counts the guaranteed car wins ask for, or else by chance; coins
      /// otherwise, and also when no car is left to win.
      /// </summary>
      protected virtual Either<CarWinnings, CurrencyWinnings> getRandomWinnings(
        uint finishedTimes, LevelFinishRewards rewards, List<CarsSkinModel> eligibleCars, Fn<CurrencyWinnings> getCurrencyWinings
      ) {
        var carWon =
          (rewards.guaranteedCarWinningAfter ?? new uint[0]).Contains(finishedTimes)
          || Random.value < rewards.baseCarWinningChance;
        foreach (var car in eligibleCars.random()) {
          if (carWon) return new Either<CarWinnings, CurrencyWinnings>(new CarWinnings(car));
        }
        return new Either<CarWinnings, CurrencyWinnings>(getCurrencyWinings());
      }

      Future<Unit> giveCar(CarWinnings won) {
        won.car.unlockPermanently();
        var carButton = backing._carWon;
        carButton.setModel(won.car, carMaterialFactory);
        carButton.gameObject.SetActive(true);
        return carButton.close.onClick.join(carButton.play.onClick).toFuture(F.unit).map(_ => {
          carButton.gameObject.SetActive(false);
          return F.unit;
        });
      }

      Future<Unit> giveCoins(CurrencyWinnings coins) {
        coinsModule.model.value += coins.fullAmount;
        analytics.report(new AE_Coins(true, coins.fullAmount, AE_Coins.Action.RaceComplete));
        return coinTimer(coins.fullAmount).flatMap(_ => {
          if (!watchIncentivizedInit.adCooldownFinished) return Future.successful(F.unit);
          return showFreeCoinsPopup(coins);
        });
      }

      /// <summary>The coins won count up on the screen.</summary>
      protected virtual Future<Unit> coinTimer(int coins) =>
        Tweener.tweenFloat(0, coins, Eases.linear, COIN_TIMER_SECONDS, v => backing._coinAmount.text = Mathf.CeilToInt(v).ToString())
          .managed().play().onEnd.toFuture(F.unit);

      /// <summary>After a watched rewarded ad the coins are given a second time.</summary>
      protected virtual Future<Unit> showAdToDoubleCoin(CurrencyWinnings coins) {
        foreach (var sound in watchAdToGetMoreCoinsSound) sound.play();
        foreach (var result in ads.showRewarded(this.analyticsScreenName(), doubleCoinsPlacement)) {
          return result.videoWatched.flatMap(watched => {
            if (!watched) return Future.successful(F.unit);
            watchIncentivizedInit.resetCooldownTimer();
            watchIncentivizedInit.setActive(false);
            coinsModule.model.value += coins.fullAmount;
            analytics.report(new AE_Coins(true, coins.fullAmount, AE_Coins.Action.RaceCompleteDoubleCoins));
            return coinTimer(coins.fullAmount * 2);
          });
        }
        return Future.successful(F.unit);
      }

      /// <summary>
      /// Offers to double the coins. Closed, the watch ad button stays on the screen for later;
      /// without the popup the button is shown at once.
      /// </summary>
      protected virtual Future<Unit> showFreeCoinsPopup(CurrencyWinnings coins) {
        foreach (var popup in freeCoinsPopup) {
          return popup.show(coins.fullAmount).flatMap(result => {
            if (result == FreeCoinsPopup.PopupResult.OkClicked) return showAdToDoubleCoin(coins);
            watchIncentivizedInit.setActive(true);
            watchIncentivizedInit.animateIn();
            return Future.successful(F.unit);
          });
        }
        watchIncentivizedInit.setActive(true);
        watchIncentivizedInit.animateIn();
        return Future.successful(F.unit);
      }

      public override void onEnter() {
        base.onEnter();
        workflow();
      }
    }
  }
}
