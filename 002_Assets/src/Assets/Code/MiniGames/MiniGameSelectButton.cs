/*
 * Sets up a mini-game select button so that a click either starts the mini game at once or, while
 * the game is locked, first offers a rewarded ad. All the work happens in the Init constructor. It
 * builds a looping shake animation on the lock image, which is shown and shaken only while
 * requiresRewardedAd is true. It subscribes to clicks and lets them through only while
 * onClickEnabled is true. The animation and both subscriptions are tracked by the given disposable
 * tracker.
 */
using System;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Tween.fun_tween;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.MiniGames {
  public class MiniGameSelectButton : MonoBehaviour {
    [SerializeField, NotNull] UIClickForwarder _button;
    [SerializeField, NotNull] GameObject _lockedImage;

    public class Init {
      public Init(
        MiniGameSelectButton backing, IRxVal<bool> onClickEnabled,
        IDisposableTracker dt,
        IRxVal<bool> requiresRewardedAd, Action run, RewardedAds ads,
        string analyticsScreenName, LazyVal<Screens.Factories.DialogFactory> dialogFactory
      ) {
        var clickObservable = backing._button.onClick;

        var rng = Rng.now;
        var animation =
          Screens.UiAnimationsFkr.createShakeAnimation(
            backing._lockedImage.transform, rng.nextFloat(out rng) + 1f,
            TweenManager.Loop.forever(), 5
          );
        dt.track(animation);
        // This runs on each change of requiresRewardedAd and keeps the animation and the lock
        // image's visibility in step with it.
        requiresRewardedAd.subscribe(dt, requires => {
          if (requires) animation.play();
          else animation.stop();
          backing._lockedImage.gameObject.SetActive(requires);
        });

        clickObservable
          .filter(_ => onClickEnabled.value)
          .subscribe(dt, _ => {
            // An unlocked game starts right away. Otherwise, what the player sees depends on ad
            // availability for the mini-game placement.
            if (!requiresRewardedAd.value) run();
            else {
              var placement = Code.Ads.RewardedPlacements.MINI_GAME;
              switch(ads.rewardedAdAvailable(placement).value) {
                case AdAvailability.AVAILABLE:
                  dialogFactory.strict.createQuestion(
                    title: "Watch an ad to play the mini game",
                    yesButton: new Screens.Dialog.ModalDialog.ButtonData(
                      "Play", Screens.Dialog.ModalDialog.ButtonType.POSITIVE,
                      new Screens.Dialog.ModalDialog.BA_Code(() => {
                        // If showRewarded gives no result, the successful(true) fallback still
                        // runs the game. Otherwise, the game runs only when the video was watched.
                        ads.showRewarded(analyticsScreenName, placement)
                          .map(r => r.videoWatched)
                          .getOrElse(Future<bool>.successful(true))
                          .onComplete(unlocked => { if (unlocked) run(); });
                      })
                    ),
                    noButton: new Screens.Dialog.ModalDialog.ButtonData(
                      "No", Screens.Dialog.ModalDialog.ButtonType.NEGATIVE
                    )
                  );
                  break;
                case AdAvailability.NO_CONNECTION:
                  dialogFactory.strict.createShortInfo(
                    "Check your internet connection or try again later", "Close", Screens.Dialog.ModalDialog.ButtonType.NEGATIVE
                  );
                  break;
                case AdAvailability.NOT_AVAILABLE:
                  dialogFactory.strict.createShortInfo(
                    "Try again later", "Close", Screens.Dialog.ModalDialog.ButtonType.NEGATIVE
                  );
                  break;
                // Any availability value other than the three handled above throws.
                default: throw new ArgumentOutOfRangeException();
              }
            }
          });
      }
    }
  }
}
