/*
 * Plays a reward sequence: a coin box grows in, pooled coins fly from it to a target while the
 * shown amount counts down to zero, then the box shrinks away. animateCurrency returns a nested
 * future. The outer future completes when the grow-in ends, and the inner one when the coins and
 * the count-down have both finished and the box has shrunk. Only one run at a time is allowed. A
 * call made while a run is busy logs an error and gets already-completed futures. Dispose releases
 * the tracker.
 */
using System;
using Assets.Code.Screens.Coins;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using Assets.modules.module_sounds;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Pools;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Tween.fun_tween;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Currency {
  public class CurrencyTransferBinding : MonoBehaviour {
    [SerializeField, NotNull] Text amount;
    [SerializeField, NotNull] Image coinImage;
    [SerializeField, NotNull] RectTransform spinningShine;
    [SerializeField, NotNull] ParticleSystem particleSystem;

    public class Init : IDisposable {
      readonly CurrencyTransferBinding backing;
      readonly GameObjectPool<GameObject> currencyPool;
      readonly DisposableTracker tracker = new DisposableTracker();
      readonly Transform currencyMoveTo;
      readonly SoundInfo currencyCollectSound;
      /// <summary>
      /// Set at the start of a run and cleared only in the final shrink callback.
      /// </summary>
      bool animationRunning;

      public void Dispose() {
        tracker.Dispose();
      }

      public Init(CurrencyTransferBinding backing, GameObjectPool<GameObject> currencyPool, Transform currencyMoveTo, SoundInfo currencyCollectSound, Sprite gameCoinSprite) {
        this.backing = backing;
        this.currencyPool = currencyPool;
        this.currencyMoveTo = currencyMoveTo;
        this.currencyCollectSound = currencyCollectSound;

        backing.coinImage.sprite = gameCoinSprite;
        backing.coinImage.preserveAspect = true;
      }

      public Future<Future<Unit>> animateCurrency(int currencyAmount) {
        if (animationRunning) {
          Log.d.error($"ShopScreen#{nameof(animateCurrency)}: Can't run two animations at once!");
          return Future.successful(Future.successful(F.unit));
        }

        animationRunning = true;
        backing.gameObject.SetActive(true);

        // Holds the amount on display; it starts at the full amount and is tweened down to 0.
        var currencyCurrent = RxRef.a(currencyAmount);
        // Not tracked, because the subscription is unsubscribed by hand once the coins and
        // count-down finish.
        var textUpdateSub = currencyCurrent.subscribe(NoOpDisposableTracker.instance, v =>
        {
          backing.amount.text = v.ToString();
        });

        return Future<Future<Unit>>.async(
          boxOpened => {
            // Reset to full scale, because the previous run ended at zero scale and From() needs
            // the final scale as its target.
            backing.transform.localScale = Vector3.one;
            backing.particleSystem.gameObject.SetActive(true);
            // From() grows the box from 0.11 of its size up to full scale over 0.75 seconds.
            backing.transform.DOScale(Vector3.one * 0.11f, 0.75f).From().OnComplete(
              () => boxOpened.complete(
                Future<Unit>.async(boxClosed => {
                  Duration animationDuration = 2.seconds();
                  // The coin count is clamped to 1..15: 40 gives 15 coins and 0 gives 1 coin,
                  // while the text still counts down from the real amount.
                  Future<Unit> coins = CoinTransferAnimation.spawnNewCoins(
                    Mathf.Clamp(currencyAmount, 1, 15),
                    animationDuration,
                    currencyCollectSound,
                    backing.transform,
                    currencyPool,
                    () => currencyMoveTo.position
                  ).toFuture();
                  Future<Unit> tween = Future.fromCoroutine(GameCurrencyView.tweenCurrencyAmount(currencyCurrent, 0, animationDuration, 0.1f));
                  // Completes only when both the coin flight and the count-down are done.
                  var future = Future.sequence(coins, tween);
                  // The callback returns true while the combined future is pending, so the shine
                  // turns 1 degree per frame only until that future completes.
                  ASync.EveryFrame(
                    () => {
                      backing.spinningShine.Rotate(0f, 0f, 1f);
                      return !future.isCompleted;
                    });
                  future.onComplete(_ =>  {
                    backing.particleSystem.gameObject.SetActive(false);
                    textUpdateSub.unsubscribe();
                    // Shrinks to zero over 0.25 seconds; only then is the busy flag cleared and
                    // the inner future completed.
                    backing.transform.DOScale(Vector3.zero, 0.25f).OnComplete(() => {
                      animationRunning = false;
                      boxClosed.complete(F.unit);
                    });
                  });
                })
              )
            );
          }
        );
      }
    }
  }
}
