/*
 * Drives the level-finished screen for SolvoNor levels, adding experience, gems and a try-upgrade
 * popup to LevelFinishedScreenRC. The MonoBehaviour holds the serialized view references, and
 * createScreen builds the nested Init, which wires the button clicks in its constructor.
 * prepareForShowing must run before the coin animation: it stores the collected gems, computes the
 * experience, rewinds the gem view and then calls the base. coinTimer animates coins, experience
 * and gems together and grants the experience when the tweens end. The ad path and the free-coins
 * popup path can add the coins and experience once more, and shared reactive flags drive the popup
 * and the currency views.
 */
using System.Collections.Immutable;
using Assets.Code;
using Assets.Code.Cars.Customizable;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Experience;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Screens.LevelFinish;
using Assets.Code.Weapons;
using Assets.modules.module_sounds;
using Assets.modules.screen_controller;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.TLPLib.Binding;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Tween.fun_tween;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using Code.Screens.Forwarded;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace Code.Screens.Forwarded {
public class LevelFinishedScreenSolvoNor : LevelFinishedScreenRC {
  [SerializeField, NotNull] private Text experienceText;
  [SerializeField, NotNull] private Text gemsText;
  [SerializeField, NotNull] private ToggleBinding xpBoostIsBoughtToggle;
  [SerializeField, NotNull] private GameObject gemsView;
  [SerializeField, NotNull] private GameObject tryUpgradePopupContainer;
  [SerializeField, NotNull] private GameObject weaponUpgradeOutlineOnWin;
  [SerializeField, NotNull] private GameObject weaponUpgradeOutlineOnLost;
  [SerializeField, NotNull] private GameObject tryUpgradePopupTint;
  [SerializeField, NotNull] private DoubleCoinsAndExperiencePopupPrefab doubleCoinsAndXpPopupPrefab;
  [SerializeField, NotNull] private UIClickForwarder closeTryUpgradePopup;
  [SerializeField, NotNull] private UIClickForwarder cancelTryUpgradePopup;
  [SerializeField, NotNull] private UIClickForwarder acceptTryUpgradePopup;
  [SerializeField, NotNull] private UIClickForwarder goToUpgradeScreenButtonOnWin;
  [SerializeField, NotNull] private UIClickForwarder goToUpgradeScreenButtonOnLost;
  [SerializeField, NotNull] private SoundInfo coinsCollectSound;

  public override LevelFinishedScreenNormal.Init createScreen(
    IObserver<ScreenEvent> eventStream, WorldModel world, IGameSpecificConfig config, GameConfigCommon commonConfig,
    LORVARELAnalytics analytics, Option<SoundInfo> watchAdToGetMoreCoinsSound, RewardedAds ads, CarMaterialFactory carMaterialFactory,
    Option<FreeCoinsPopupPrefab> freeCoins, Option<LevelUpModule.Init> levelUpModule, Option<VirtualCoinsModule.Init> coinsModuleOpt,
    Option<VirtualPremiumCurrencyModule.Init> premiumCurrencyModuleOpt, Option<Fn<Future<Unit>>> permissionAskerOpt
  ) {
    // The cast throws if config is not an FKRsGameConfig, and freeCoins is not passed on because
    // this screen uses its own double coins and experience popup.
    return new Init(
      this, eventStream, world, (FKRsGameConfig) config, commonConfig, analytics, watchAdToGetMoreCoinsSound, ads, carMaterialFactory,
      levelUpModule, coinsModuleOpt, premiumCurrencyModuleOpt, permissionAskerOpt
    );
  }

  // ReSharper disable NotAccessedField.Local
  public new class Init : LevelFinishedScreenRC.Init, IScreenWithCoinsView {
    private readonly LevelFinishedScreenSolvoNor backing;
    private readonly SolvoNorLevelUpModule.Init levelUpModule;
    private readonly DoubleCoinsAndExperiencePopup doubleCoinsAndExperiencePopup;
    private readonly VirtualPremiumCurrencyModule.Init gemsModule;
    private readonly PrefVal<bool> collectedFirstGem;
    /// <summary>
    /// These are set in prepareForShowing and read later by the animations and the ad reward, so
    /// they hold values from the most recent showing.
    /// </summary>
    private uint gemsCollected;
    private uint expEarned;
    private int startingCoins;
    private bool levelWasRunner;

    private const float TWEEN_DURATION = 1f;

    protected override Option<ScreensEnum> goToOnNextPress {
      get {
        // The first read with any gems owned returns WeaponsUpgrade and sets the pref, so later
        // reads return none; with zero gems the pref is left untouched.
        var result = (gemsModule.model.value > 0 && !collectedFirstGem.value).opt(ScreensEnum.WeaponsUpgrade);
        if (gemsModule.model.value > 0) collectedFirstGem.value = true;
        return result;
      }
    }

    protected override ImmutableArray<UIClickForwarder> additionalWinButtons { get; }
    protected override ImmutableArray<UIClickForwarder> additionalLoseButtons { get; }

    protected override Future<Unit> onButtonsActivated(bool won) {
      var f = base.onButtonsActivated(won);
      // The try-upgrade popup opens only after a loss on a non-runner level, and only once the
      // base activation completes; the tracker cancels it if the screen goes away first.
      f.filter(_ => !won && !levelWasRunner)
       .onCompleteCancellable(tracker, _ => tryUpgradePopupEnabled.value = true);

      return f;
    }

    public Init(
      LevelFinishedScreenSolvoNor backing, IObserver<ScreenEvent> eventStream, WorldModel world, FKRsGameConfig config,
      GameConfigCommon commonConfig, LORVARELAnalytics analytics, 
      Option<SoundInfo> watchAdToGetMoreCoinsSound, RewardedAds ads,
      CarMaterialFactory carMaterialFactory, Option<LevelUpModule.Init> levelUpModule,
      Option<VirtualCoinsModule.Init> coinsModuleOpt, Option<VirtualPremiumCurrencyModule.Init> premiumCurrencyModuleOpt,
      Option<Fn<Future<Unit>>> permissionAskerOpt
    ) : base(
      backing, eventStream, world, config, commonConfig, analytics, 
      watchAdToGetMoreCoinsSound, ads, carMaterialFactory, F.none_, 
      coinsModuleOpt, premiumCurrencyModuleOpt, permissionAskerOpt
    ) {
      this.backing = backing;
      // Both options must be present, and the level-up module must be the SolvoNor kind. The base
      // receives none for it because this screen adds experience itself.
      this.levelUpModule = (SolvoNorLevelUpModule.Init) levelUpModule.get;
      gemsModule = premiumCurrencyModuleOpt.get;
      doubleCoinsAndExperiencePopup = backing.doubleCoinsAndXpPopupPrefab.prefab.clone(parent: backing.transform, worldPositionStays: false);
      additionalWinButtons = ImmutableArray.Create(backing.goToUpgradeScreenButtonOnWin);
      additionalLoseButtons = ImmutableArray.Create(backing.goToUpgradeScreenButtonOnLost);

      // Both outlines stay hidden until the gem subscription in prepareForShowing decides whether
      // an upgrade is affordable.
      backing.weaponUpgradeOutlineOnWin.SetActive(false);
      backing.weaponUpgradeOutlineOnLost.SetActive(false);

      // Either the close or the cancel button hides the popup, and the subscription below keeps
      // the container and tint in step with the flag.
      backing.closeTryUpgradePopup.onClick
             .join(backing.cancelTryUpgradePopup.onClick)
             .subscribe(worldBoundTracker, _ => tryUpgradePopupEnabled.value = false);

      tryUpgradePopupEnabled.subscribe(worldBoundTracker, enabled => {
        backing.tryUpgradePopupContainer.SetActive(enabled);
        backing.tryUpgradePopupTint.SetActive(enabled);
      });

      // Accepting the popup and both upgrade buttons all push the same open-upgrade-screen event.
      backing.acceptTryUpgradePopup.onClick
             .join(backing.goToUpgradeScreenButtonOnWin.onClick)
             .join(backing.goToUpgradeScreenButtonOnLost.onClick)
             .subscribe(worldBoundTracker, _ => eventStream.push(ScreenEventOpenUpgradeScreen.instance));

      collectedFirstGem = PrefVal.player.boolean("collected-first-gem");
    }

    public void prepareForShowing(
      Either<ExtraLevelId, LevelId> levelId, LevelCompletedSolvonorData data, GamePrefs gamePrefs, RaceEventData raceEventData,
      IRxVal<bool> expBoostIsBought, Option<WeaponUpgradeData.Init> weaponUpgradeDataOpt
    ) {
      // The saved coin amount is captured before the base call so the coin view can be reset to it
      // afterwards.
      startingCoins = coinsModule.model.savedValue;
      gemsCollected = data.gemsCollected;
      showCurrencies.value = false;
      levelWasRunner = data.levelWasRunner;

      backing.experienceText.text = 0.ToString();
      // This re-runs on every change in gems and shows the win or loss outline only when some
      // weapon is affordable; nothing happens when no upgrade data is given.
      gemsModule.model.rx.subscribe(tracker, ownedGems => {
        foreach (var upgradeData in weaponUpgradeDataOpt) {
          var hasAvailableWeaponUpgrade = 
            upgradeData.weapons.a.Any(a => !a.isLocked.value && ownedGems >= a.getCurrentGemPrice());
          backing.weaponUpgradeOutlineOnWin.SetActive(data.rcData.finishPlace.isWinner && hasAvailableWeaponUpgrade);
          backing.weaponUpgradeOutlineOnLost.SetActive(!data.rcData.finishPlace.isWinner && hasAvailableWeaponUpgrade);
        }
      });
      // Any state other than lost counts as completed, so only a lost level earns zero experience.
      var playerCompleted = data.rcData.fkrData.levelCompleteData.commonData.state != LevelState.lost;

      backing.gemsView.SetActive(gemsCollected != 0);

      backing.xpBoostIsBoughtToggle.setEnabled(expBoostIsBought.value);

      var expGain = playerCompleted
        ? levelId.fold(
          extraLevel => levelUpModule.expModule.extraLevelExpGain.a.get(world.binding.extraLevels.IndexOf(extraLevel)),
          level => levelUpModule.expModule.levelExpGain.a.get(level.value)
        )
        : 0u.some();

      // For example, a gain of 15 with the boost bought gives 30 here.
      expEarned = expGain.getOrElse(0u) * (expBoostIsBought.value ? 2u : 1u);

      // Any place after first halves the experience, rounded by Mathf.RoundToInt: 30 becomes 15
      // and 15 becomes 8 (7.5 rounds to the even 8).
      if (data.rcData.finishPlace.place > 1u) expEarned = (uint)Mathf.RoundToInt(expEarned / 2f);

      if (expGain.isNone) Log.d.error($"Not enough exp levels in {nameof(LevelFinishedScreenSolvoNor)}.");

      // The gem view is moved back by the gems just collected, so the tween in coinTimer counts it
      // up to the saved value.
      gemsModule.model.viewValue -= gemsCollected.toIntClamped();
      base.prepareForShowing(levelId, data.rcData, gamePrefs, raceEventData, skipTimeAndStarsAnimation: true);

      // This restores the coin view to the saved amount captured before the base call.
      coinsModule.model.viewValue = startingCoins;
    }

    protected override Future<Unit> coinTimer(int coins) {
      // Showing the currency views here makes all three visible at the start of the reward
      // animation.
      showCurrencies.value = true;
      coinsModule.model.refreshViewValue();

      // All four tweens run in parallel for TWEEN_DURATION seconds, and the future completes at
      // the end of the timeline.
      var future =
        TweenTimeline.parallel(
          animateNumber(0, coins, backing.coinAmount),
          animateNumber(0, expEarned.toIntClamped(), backing.experienceText),
          animateNumber(0, gemsCollected.toIntClamped(), backing.gemsText),
          Tweener.tweenFloat(
            gemsModule.model.viewValue,
            gemsModule.model.savedValue,
            Eases.linear,
            TWEEN_DURATION,
            v => gemsModule.model.viewValue = Mathf.RoundToInt(v)
          )
        ).build().managed().play().onEnd.discardValue().toFuture();

      backing.coinsCollectSound.playIfSet();

      // Experience is added only after the animations finish, so the level-up module sees it after
      // the counters stop.
      future.onComplete(_ => levelUpModule.addExperience(expEarned));

      return future;
    }

    protected override Future<Unit> showAdToDoubleCoin(LevelFinishedScreenWithCoins.CurrencyWinnings coins) {
      // The loop body runs only when a rewarded ad can be shown; otherwise the method falls
      // through and completes at once.
      foreach (var result in ads.showRewarded(this.analyticsScreenName(), doubleCoinsPlacement)) {
        return result.videoWatched.flatMap(watched => {
          if (watched) {
            watchIncentivizedInit.resetCooldownTimer();
            watchIncentivizedInit.setActive(false);

            // Adding fullAmount and expEarned a second time doubles the reward already granted by
            // coinTimer, for example 50 coins becoming 100.
            coinsModule.model.value += coins.fullAmount;
            levelUpModule.addExperience(expEarned);
            analytics.report(new AE_Coins(true, coins.fullAmount, AE_Coins.Action.RaceCompleteDoubleCoins));

            // The counters animate from the single amount to the doubled one, such as coins from
            // 50 to 100 and experience from 15 to 30.
            var doubleCoinAmount = coins.fullAmount * 2;
            
            backing.coinsCollectSound.playIfSet();

            return TweenTimeline.parallel(
              animateNumber(coins.fullAmount, doubleCoinAmount, backing.coinAmount),
              animateNumber(expEarned.toIntClamped(), (expEarned * 2).toIntClamped(), backing.experienceText)
            ).build().managed().play().onEnd.discardValue().toFuture();
          } else return Future.successful(F.unit);
        });
      }

      return Future.successful(F.unit);
    }

    protected override Future<Unit> showFreeCoinsPopup(LevelFinishedScreenWithCoins.CurrencyWinnings coins) {
      // The returned future completes only through the promise: at once when the popup is closed,
      // or after the ad flow completes when OK is clicked.
      var future = Future<Unit>.async(out var promise);
      doubleCoinsAndExperiencePopup
        .show(coins.fullAmount, expEarned)
        .onComplete(result => {
          switch (result) {
            case FreeCoinsPopup.PopupResult.CloseClicked:
              // Closing the popup brings back the watch-ad button so the doubling offer is still
              // available.
              watchIncentivizedInit.setActive(true);
              watchIncentivizedInit.animateIn();
              promise.complete(F.unit);
              break;
            case FreeCoinsPopup.PopupResult.OkClicked:
              var initFuture = showAdToDoubleCoin(coins);
              initFuture.onComplete(_ => promise.complete(F.unit));
              break;
          }
        });
      
      return future;
    }
    
    /// <summary>
    /// Each tween step writes a ceiled integer into a reactive ref whose subscriber sets the label,
    /// so counting 0 to 7 over one second shows whole numbers only.
    /// </summary>
    private TweenTimelineElement animateNumber(int from, int to, Text text, float duration = TWEEN_DURATION) {
      var reference = RxRef.a(from);
      reference.subscribe(tracker, v => text.text = v.ToString());
      return Tweener.a(
        TweenOps.tween(TweenOps.intCeiled, from, to, false, Eases.linear, duration),
        F.unit,
        (v, __, _) => reference.value = v
      );
    }

    public override void onLeave() {
      // Leaving closes the popup and refreshes the coin and gem views so they no longer show the
      // rewound or partly animated amounts.
      tryUpgradePopupEnabled.value = false;
      coinsModule.model.refreshViewValue();
      gemsModule.model.refreshViewValue();
      base.onLeave();
    }

    public override bool handleBack() {
      // The checks short-circuit in order (an open try-upgrade popup, then the weapon reward
      // binding, then the base), and the popup flag is cleared afterwards in every case.
      var handled = tryUpgradePopupEnabled.value || levelUpModule.weaponRewardBindingInit.tryClose() || base.handleBack();
      tryUpgradePopupEnabled.value = false;
      return handled;
    }

    public override Option<IScreenWithCoinsView> asScreenWithCoinsView => F.some<IScreenWithCoinsView>(this);
    /// <summary>
    /// The coin, experience and premium currency views all share one flag, which is cleared in
    /// prepareForShowing and set when coinTimer starts.
    /// </summary>
    public IRxVal<bool> coinsViewEnabled => showCurrencies;
    public IRxVal<bool> expViewEnabled => showCurrencies;
    public IRxVal<bool> premiumCurrencyViewEnabled => showCurrencies;

    private readonly IRxRef<bool> tryUpgradePopupEnabled = RxRef.a(false);
    private readonly IRxRef<bool> showCurrencies = new RxRef<bool>(false);
  }
  // ReSharper restore NotAccessedField.Local
}
}
