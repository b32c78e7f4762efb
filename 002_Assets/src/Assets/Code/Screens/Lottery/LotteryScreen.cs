/*
 * Shows up to three boxes, each hiding a random locked car from the selected world. Init builds
 * one box per target once, and play resets the flags and draws new cars each time the screen is
 * shown. The first box click costs a free box or coins and unlocks that box's car permanently. It
 * then starts a wave that opens the other visible boxes every 1.5 s without unlocking them; those
 * cars can be bought through their car button. When every box is open the great button appears,
 * and pressing it or back plays the box tweens backwards and then pushes the back event aimed at
 * the car menu.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Cars.Customizable;
using static Assets.Code.Configuration.CoinsSettings;
using Assets.Code.Currency;
using Assets.Code.Models;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.enums;
using Assets.modules.screen_controller;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Concurrent;
using DG.Tweening;
using UnityEngine;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using UnityEngine.UI;
using UnityEngine.Serialization;
using com.beltelor.TLPLib.Data;
using LotteryConfig = Assets.Code.Configuration.CoinsSettings.Lottery;

namespace Assets.Code.Screens.Lottery {
  public class LotteryScreen : ScreenBehaviour, IMB_Update {
    [SerializeField] private LotteryBoxBinding prefab = null;
    [SerializeField] private Transform[] targets;
    [SerializeField] private UIClickForwarder greatButton = null;
    public class Init : DefaultScreen, GameUsableScreen {
      /// <summary>
      /// Static, so every instance shares one event built with the carMenu tag.
      /// </summary>
      static readonly ScreenEventBackClicked backEvent =
        new ScreenEventBackClicked(ImmutableSortedSet.Create(ScreenTag.carMenu));
      readonly LotteryScreen backing;
      readonly LotteryConfig lotteryCfg;
      readonly IRxVal<WorldModel> selectedWorld;
      readonly List<LotteryBoxBinding> boxes = new List<LotteryBoxBinding>();
      readonly List<CarsSkinModel> randomCars = new List<CarsSkinModel>();
      readonly CarMaterialFactory carMaterialFactory;
      /// <summary>
      /// boxesOpened marks the paid first opening, allBoxesOpened is set when a reveal finds no
      /// closed visible box, greatPressed stops the closing sequence from running twice, and
      /// backEventPushed hands back handling to the base class once the event is out.
      /// </summary>
      bool boxesOpened, allBoxesOpened, greatPressed, backEventPushed;
      readonly Subject<Unit> backClickOnGreatShown = new Subject<Unit>();
      public Option<IScreenWithCoinsView> asScreenWithCoinsView { get { return F.none_; } }
      public Init(LotteryScreen backing, GameCoinsModel gameCoins, GameCurrencyView.Init gameCoinsView, LotteryConfig lotteryCfg,
                  GameFreeBoxesModel gameFreeBoxesModel, com.beltelor.TLPLib.Reactive.IObserver<ScreenEvent> eventStream, 
                  IRxVal<WorldModel> selectedWorld, CarMaterialFactory carMaterialFactory)
        : base(ScreensEnum.Lottery) {
        this.backing = backing;
        this.lotteryCfg = lotteryCfg;
        this.selectedWorld = selectedWorld;
        this.carMaterialFactory = carMaterialFactory;
        backing.onUpdate += onUpdate;
        // Boxes exist once per target; play indexes boxes 0 to 2, so targets must hold at least
        // three entries.
        for (var i = 0; i < backing.targets.Length; i++) {
          boxes.Add(backing.prefab.clone(parent: backing.targets[i]));
          var box = boxes[i];
          // A per-iteration copy, because the closures would otherwise all see the final value of
          // i.
          var carToUnlock = i;
          box.gameObject.uiClick().subscribe(gameObject, _ => {
            if(box.opened) return;
            if (!boxesOpened) {
              // A free box, when one is available, is used up instead of charging boxPrice.
              if(gameFreeBoxesModel.isFreeBoxAvailable)
                gameFreeBoxesModel.boxes--;
              else 
                gameCoins.value -= lotteryCfg.boxPrice;
              // Only the first clicked box's car comes with the purchase; the others are revealed
              // later with a price.
              randomCars[carToUnlock].unlockPermanently(); 
              gameCoinsView.setActive(true);
              openBox(box, randomCars[carToUnlock], true);
              boxesOpened = true;
              ASync.WithDelay(1.5f, openInWave);
            } else {
              // After the purchase, clicking a closed box opens it at once, without fireworks or
              // an unlock, ahead of the wave.
              openBox(box, randomCars[carToUnlock], false);
            }
          });
          box.carButton.gameObject.uiClick().subscribe(gameObject, _ => {
            // Already unlocked cars ignore the click, so the purchased car can't be bought again.
            if(randomCars[carToUnlock].isUnlocked.value) return;
            // With 500 coins and a price of 300, 200 remain; with 200 coins the need-more-coins
            // event is pushed instead.
            if (gameCoins.value >= lotteryCfg.additionalCarPrice) {
              box.openingFlashBang.gameObject.SetActive(true);
              box.openingFlashBang.Play();
              gameCoins.value -= lotteryCfg.additionalCarPrice;
              randomCars[carToUnlock].unlockPermanently(); 
            }
            else {
              eventStream.push(ScreenEventNeedMoreCoins.instance);
            }
          });
        }
        // Back presses while the great button is shown arrive through the joined subject and share
        // this handler.
        backing.greatButton.onClick.join(backClickOnGreatShown)
          .subscribe(gameObject, _ => {
            if (greatPressed) return;
            greatPressed = true;
            float dur = 0.25f;
            backing.greatButton.transform.DOScale(Vector3.zero, dur)
              .OnComplete(() => {
                backing.greatButton.gameObject.SetActive(false);
                backing.greatButton.transform.localScale = Vector3.one;
                // Longest box tween duration with a floor of 1 s: durations 0.5 and 1.2 give 1.2,
                // and all below 1 give 1.
                var backDur = boxes.Select(box => box.boxDoTween.duration).Aggregate(1f, Mathf.Max);
                foreach (var box in boxes) {
                  box.boxDoTween.DOPlayBackwards();
                }
                ASync.WithDelay(backDur, () => {
                  // Set before the push so later back presses fall through to the base handling.
                  backEventPushed = true;
                  eventStream.push(backEvent);
                });
              });
          });
      }

      public void Dispose() {}

      void onUpdate() {
        foreach (var box in boxes) {
          // Spins each shine around z at 15 degrees per second.
          box.spinningShine.Rotate(new Vector3(0f, 0f, 1f), Time.deltaTime * 15f);
        }
      }
      
      public override bool handleBack() {
        // Before any paid opening, or once the back event is out, the base class decides.
        // Otherwise back is consumed, and it only starts the closing sequence when all boxes are
        // open and great hasn't been pressed; a press during the wave does nothing.
        if (backEventPushed || !boxesOpened) return base.handleBack();
        if (allBoxesOpened && !greatPressed) backClickOnGreatShown.push(F.unit);
        return true;
      }
      
      public override bool backButtonEnabled { get { return false; } }

      public override GameObject gameObject { get { return backing.gameObject; } }

      public void play() {
        allBoxesOpened = false;
        boxesOpened = false;
        greatPressed = false;
        backEventPushed = false;
        // boxesOpened is false here, so this hides the great button.
        backing.greatButton.gameObject.SetActive(boxesOpened);
        
        var availableCars = selectedWorld.value.carsSkinModelsWithoutDefaultCars.Where(car => !car.isUnlocked.value).ToList();
        randomCars.Clear();
        // Up to three cars; with two locked cars, two boxes show and the third is hidden.
        var carsToShow = Math.Min(availableCars.Count, 3);
        for (var i = 0; i < carsToShow; i++) {
          var randomCar = availableCars[UnityEngine.Random.Range(0, availableCars.Count)];
          randomCars.Add(randomCar);
          // Removing the pick makes this a draw without replacement, so no car appears twice.
          availableCars.Remove(randomCar);
        }
        
        for (var i = 0; i < carsToShow; i++) {
          boxes[i].gameObject.SetActive(true);
          prepareBox(boxes[i]);
        }
        for (var i = carsToShow; i < 3; i++) {
          // Hidden boxes are skipped by getClosedBox, which checks activeSelf, so the wave ignores
          // them.
          boxes[i].gameObject.SetActive(false);
        }
      }

      /// <summary>
      /// Restores a box to its closed look and restarts its intro tween. The shake starts after a
      /// random 0.25 to 2 s delay so the boxes don't shake in sync.
      /// </summary>
      static void prepareBox(LotteryBoxBinding lotteryBoxBinding) {
        lotteryBoxBinding.opened = false;
        lotteryBoxBinding.openingFlash.gameObject.SetActive(false);
        lotteryBoxBinding.openingFlashBang.gameObject.SetActive(false);
        lotteryBoxBinding.carButton.showCarSprite.value = false;
        lotteryBoxBinding.carButton.gameObject.SetActive(false);
        lotteryBoxBinding.box.SetActive(true);
        lotteryBoxBinding.glitter.Play();
        lotteryBoxBinding.boxDoTween.gameObject.transform.localScale = Vector3.one;
        lotteryBoxBinding.boxDoTween.CreateTween();
        lotteryBoxBinding.boxDoTween.DORestart();
        ASync.WithDelay(UnityEngine.Random.Range(0.25f, 2.0f), () => {
          lotteryBoxBinding.boxShake.CreateTween();
          lotteryBoxBinding.boxShake.DORestart();
        });
      }

      void openBox(LotteryBoxBinding subLotteryBoxBinding, CarsSkinModel carToshow, bool fireworks) {
        // Marked opened immediately, so further clicks and getClosedBox skip this box during the
        // 0.25 s before the reveal.
        subLotteryBoxBinding.opened = true;
        if (fireworks) {
          subLotteryBoxBinding.openingFlashBang.gameObject.SetActive(true);
          subLotteryBoxBinding.openingFlashBang.Play();
        }
        subLotteryBoxBinding.openingFlash.gameObject.SetActive(true);
        subLotteryBoxBinding.openingFlash.Play();
        ASync.WithDelay(.25f, () => {
          // A reveal still pending after play resets the flags is dropped.
          if (!boxesOpened) {
            return;
          }
          subLotteryBoxBinding.box.SetActive(false);
          subLotteryBoxBinding.carButton.setModel(carToshow, lotteryCfg.additionalCarPrice, carMaterialFactory);
          subLotteryBoxBinding.carButton.showCarSprite.value = true;
          subLotteryBoxBinding.carButton.gameObject.SetActive(true);
          // The reveal that finds no closed visible box left sets allBoxesOpened.
          if (!getClosedBox.isSome) {
            allBoxesOpened = true;
          }
        });
      }

      Option<LotteryBoxBinding> getClosedBox {
        get { return boxes.find(box => !box.opened && box.gameObject.activeSelf); }
      }

      /// <summary>
      /// Opens the first closed visible box and schedules itself again in 1.5 s. The foreach over
      /// the Option runs at most once; when no box is closed, the great button pops in from zero
      /// scale.
      /// </summary>
      void openInWave() {
        if(!boxesOpened) return;
        var closeBox = getClosedBox;
        foreach (var box in closeBox) {
          var i = boxes.IndexOf(box);
          // randomCars can hold fewer entries than boxes, so an index past its end stops the wave.
          if (i < 0 || i >= randomCars.Count) {
            Log.d.error($"LotteryScreen bad index: [{i}], {nameof(randomCars)}.Count == [{randomCars.Count}]");
            return;
          }
          openBox(box, randomCars[i], false);
          ASync.WithDelay(1.5f, openInWave);
          return;
        }
        backing.greatButton.gameObject.SetActive(boxesOpened);
        backing.greatButton.transform.localScale = Vector3.one;
        backing.greatButton.transform.DOScale(Vector3.zero, 0.25f).From();
      }

      public IRxVal<bool> coinsViewEnabled { get { return RxVal.cached(true); }}
    }

    event Action onUpdate;

    public void Update() {
      // Forwards Unity's Update to Init, which subscribes in its constructor; the event is null
      // with no subscribers.
      if (onUpdate != null) onUpdate();
    }
  }
}
