/*
 * Extends the coin-paying level-finish screen with a finishing-place box. When the race is won,
 * the box shows the place number and, if one exists for that place, a trophy sprite, animated
 * before the inherited workflow runs. prepareForShowing stores the place, resets the box to the
 * state captured at construction and wraps the workflow so the trophy shows, hides and then hands
 * over. getRandomWinnings changes a currency reward only once a place has been stored. A race-end
 * analytics event is reported on every call to prepareForShowing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Code.Cars.Customizable;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Experience;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens.LevelFinish;
using Assets.modules.module_sounds;
using Code;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using JetBrains.Annotations;
using com.beltelor.TLPLib.Extensions;
using UnityEngine;
using UnityEngine.UI;
using com.beltelor.TLPLib.Reactive;
using DG.Tweening;

namespace Assets.Code.Screens.Forwarded {
  using com.beltelor.TLPLib.Reactive;
  public class LevelFinishedScreenRC : LevelFinishedScreenWithCoins {
    [SerializeField, NotNull] private WinningBoxRc winningBoxRc;

    /// <summary>
    /// The config is cast to FKRsGameConfig, so a config of any other type throws
    /// InvalidCastException here.
    /// </summary>
    public override LevelFinishedScreenNormal.Init createScreen(
        IObserver<Events.ScreenEvent> eventStream, WorldModel world, IGameSpecificConfig config, GameConfigCommon commonConfig, 
        LORVARELAnalytics analytics, Option<SoundInfo> watchAdToGetMoreCoinsSound, RewardedAds ads,
        CarMaterialFactory carMaterialFactory,
        Option<FreeCoinsPopupPrefab> freeCoins, Option<LevelUpModule.Init> levelUpModule,
        Option<VirtualCoinsModule.Init> coinsModuleOpt, Option<VirtualPremiumCurrencyModule.Init> premiumCurrencyModuleOpt,
        Option<Fn<Future<Unit>>> permissionAskerOpt
    ) =>
        new Init(
            this, eventStream, world, (FKRsGameConfig) config, commonConfig, analytics, watchAdToGetMoreCoinsSound, ads,
            carMaterialFactory, freeCoins, coinsModuleOpt, premiumCurrencyModuleOpt, permissionAskerOpt
        );

    public class Init : LevelFinishedScreenWithCoins.Init {
      readonly LevelFinishedScreenRC backing;
      readonly int siblingIndex;
      readonly float backgroundAlpha;

      public Init(LevelFinishedScreenRC backing, 
          IObserver<Events.ScreenEvent> eventStream, WorldModel world, FKRsGameConfig config, 
          GameConfigCommon commonConfig, LORVARELAnalytics analytics, Option<SoundInfo> watchAdToGetMoreCoinsSound, RewardedAds ads,
          CarMaterialFactory carMaterialFactory,
          Option<FreeCoinsPopupPrefab> freeCoins, 
          Option<VirtualCoinsModule.Init> coinsModuleOpt, Option<VirtualPremiumCurrencyModule.Init> premiumCurrencyModuleOpt,
          Option<Fn<Future<Unit>>> permissionAskerOpt
      ) : base(backing, eventStream, world, config, commonConfig, analytics, watchAdToGetMoreCoinsSound, ads, 
          carMaterialFactory, freeCoins, coinsModuleOpt, premiumCurrencyModuleOpt, permissionAskerOpt
      ) {
        this.backing = backing;
        // The box's scene-set background alpha and sibling index are captured once, so every
        // showing can restore them.
        backgroundAlpha = winningBoxRc.background.color.a;
        siblingIndex = winningBoxRc.transform.GetSiblingIndex();
      }

      WinningBoxRc winningBoxRc => backing.winningBoxRc;

      /// <summary>
      /// Stays None until prepareForShowing runs; while None, getRandomWinnings returns the base
      /// winnings unchanged.
      /// </summary>
      Option<FinishData> placeFinishedOpt = Option<FinishData>.None;

      public virtual void prepareForShowing(
          Either<ExtraLevelId, LevelId> levelId, LevelCompletedRcData data, GamePrefs gamePrefs, 
          RaceEventData raceEventData, bool skipTimeAndStarsAnimation=false
      ) {
        placeFinishedOpt = data.finishPlace.some();
        hideAll();
        prepareForShowing(levelId, data.fkrData, skipTimeAndStarsAnimation);
        if (data.fkrData.levelCompleteData.commonData.state.isWon()) {
          winningBoxRc.transform.SetSiblingIndex(siblingIndex);
          winningBoxRc.background.applyAlpha(backgroundAlpha);
          winningBoxRc.placeTrophy.enabled = false;
          winningBoxRc.transform.localScale = Vector3.one;
          // The text is cleared before the place number is written, so no earlier race's place
          // stays visible between these steps.
          winningBoxRc.placeText.text = "";
          winningBoxRc.placeTextAnimation.gameObject.SetActive(true);
          var place = data.finishPlace;
          winningBoxRc.placeText.text = place.place.ToString();
          // trophyByPlace yields an Option, so this body runs at most once; with no trophy the
          // sprite stays disabled, which makes showTrophy start the text together with the main
          // animation.
          foreach (var trophy in winningBoxRc.trophies.trophyByPlace(place)) {
            winningBoxRc.placeTrophy.sprite = trophy.trophySprite;
            winningBoxRc.placeTrophy.enabled = true;
          }
          // The old workflow is captured first; otherwise the lambda would read the reassigned
          // field and call itself.
          var baseWorkflow = workflow;
          // Order: trophy in plus a 600 ms hold, trophy reversed, then the inherited workflow.
          workflow = () => showTrophy(600.millis()).flatMap(_ => hideTrophy()).flatMap(_ => baseWorkflow());
        }
        analytics.report(new AE_RaceEnd(
            gamePrefs, raceEventData, coinsModule.model.value, winnings.value.fold(_ => 0, w => w.fullAmount),
            Mathf.FloorToInt(data.fkrData.levelCompleteData.commonData.time),
            Mathf.FloorToInt(data.fkrData.levelCompleteData.commonData.distance), world.levelsCompleted.value, 
            data.finishPlace.place
        ));
      }

      protected override Either<CarWinnings, CurrencyWinnings> getRandomWinnings(
          uint finishedTimes, LevelFinishRewards rewards, List<CarsSkinModel> eligibleCars, Fn<CurrencyWinnings> getCurrencyWinings
      ) {
        var winnings = base.getRandomWinnings(finishedTimes, rewards, eligibleCars, getCurrencyWinings);
        // Only currency winnings are rebuilt; car winnings are returned as they came from the base
        // class.
        foreach (var win in winnings.rightValue) {
          foreach (var place in placeFinishedOpt) {
            var amount = win.fullAmount;
            // With no trophy for the place the percentage falls back to 0.25; a trophy with
            // percentFromCoinsReward 0.5 gives CurrencyWinnings(amount, 0.5).
            var percent = winningBoxRc.trophies.trophyByPlace(place).fold(.25f, tr => tr.percentFromCoinsReward);
            return new Either<CarWinnings, CurrencyWinnings>(new CurrencyWinnings(amount, percent));
          }
        }
        return winnings;
      }

      Future<Unit> showTrophy(Duration showTrophyTime) {
        // Without a trophy sprite the number animates at once; with one, it waits until the trophy
        // animation has played.
        bool showTextAtWithMainAnimation = !winningBoxRc.placeTrophy.enabled;
        winningBoxRc.gameObject.SetActive(true);
        winningBoxRc.trophyAnimation.DORestart(false);
        winningBoxRc.placeTextAnimation.gameObject.SetActive(false);
        if (showTextAtWithMainAnimation) textAnimation();
        return Future.fromCoroutine(showTrophyAnimations(showTrophyTime, showTextAtWithMainAnimation));
      }

      /// <summary>
      /// Timeline example: trophy 0.5 s, text 0.3 s, hold 0.6 s gives the text at 0.5 s, reversal
      /// at 1.4 s and deactivation at 1.9 s.
      /// </summary>
      IEnumerator showTrophyAnimations(Duration showTrophyTime, bool showTextAtWithMainAnimation) {
        yield return new WaitForSeconds(winningBoxRc.trophyAnimation.duration);
        if (!showTextAtWithMainAnimation) textAnimation();
        yield return new WaitForSeconds((winningBoxRc.placeTextAnimation.duration + showTrophyTime.seconds));
        winningBoxRc.trophyAnimation.DOPlayBackwards();
        yield return new WaitForSeconds(winningBoxRc.trophyAnimation.duration);
        winningBoxRc.gameObject.SetActive(false);
      }

      void textAnimation() {
        winningBoxRc.placeTextAnimation.gameObject.SetActive(true);
        winningBoxRc.placeTextAnimation.DORestart(false);
      }

      Future<Unit> hideTrophy() {
        winningBoxRc.trophyAnimation.DOPlayBackwards();
        // The future completes one trophy-animation duration after the backwards playback starts,
        // which delays the inherited workflow by that time.
        return Future.delay(Duration.fromSeconds(winningBoxRc.trophyAnimation.duration), F.unit);
      }
    }
  }
}
