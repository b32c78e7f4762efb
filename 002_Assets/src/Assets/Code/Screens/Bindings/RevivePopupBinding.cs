/*
 * Drives a revive popup that offers the player a rewarded ad. Init builds a show/hide tween once,
 * at construction. showPopup plays that tween and resolves a future: with the ad's watched result
 * after the player taps watch, or false on decline, close or back. It then reverses the tween and
 * drops the button subscriptions. While the popup is open, handleBack sends the back key into the
 * decline path.
 */
using System;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Tween.fun_tween;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using static com.beltelor.ObroVia.AdNetworks.AdAvailabilityExt;
using static com.beltelor.TLPLib.Functional.F;
using static com.beltelor.TLPLib.Tween.fun_tween.Eases;
using static com.beltelor.TLPLib.Tween.fun_tween.TweenManagerExts;
using static com.beltelor.TLPLib.Tween.fun_tween.Tweener;

using static Assets.Code.Ads.RewardedPlacements;

namespace Assets.Code.Screens.Bindings {
  public class RevivePopupBinding : MonoBehaviour {
    [SerializeField] [NotNull] UIClickForwarder watchAdButton;
    [SerializeField] [NotNull] UIClickForwarder declineButton;
    [SerializeField] [NotNull] UIClickForwarder closeButton;
    [SerializeField] [NotNull] Transform popupTransform;
    [SerializeField] [NotNull] Image tint;
    /// <summary>
    /// Shared length of the scale and tint tweens, read once when Init is built.
    /// </summary>
    [SerializeField] Duration popupAnimDuration = 1.second();

    public class Init {
      const string ANALYTICS_NAME = "revive-popup";
      readonly RewardedAds ads;
      readonly RevivePopupBinding backing;
      readonly TweenManager popupAnimation;
      bool isActive = false;
      readonly Subject<Unit> handleBackSub = new Subject<Unit>();
      readonly RewardedPlacement revivePlacement = REVIVE;

      public Init(RevivePopupBinding backing, RewardedAds ads) {
        this.backing = backing;
        this.ads = ads;
        var dur = backing.popupAnimDuration.seconds;
        // Scale and tint animate from zero and clear to whatever the transform and image hold when
        // Init is constructed, so they must be in their shown state then. The start callback shows
        // the object when the tween plays forwards and hides it when reversed.
        popupAnimation = TweenTimeline.parallel(
          Tween.callback(evt => setActive(evt.playingForwards)),
          tweenScale(backing.popupTransform, Vector3.zero, backing.popupTransform.localScale, quadInOut, dur),
          tweenColor(backing.tint, Color.clear, backing.tint.color, quadInOut, dur)
        ).build().@managed(TweenTime.OnUpdateUnscaled);
      }

      /// <summary>
      /// Returns None, showing nothing, when no rewarded ad is available for the revive placement.
      /// </summary>
      public Option<Future<bool>> showPopup() {
        return ads.rewardedAdAvailable(revivePlacement).value.isAvailable().opt(() => Future<bool>.async((p, f) => {
          isActive = true;
          popupAnimation.play(true);
          var watchAdSub = backing.watchAdButton.onClick.subscribeForOneEvent(
            NoOpDisposableTracker.instance, _ => {
              // If the ad cannot be shown, the popup still completes with true.
              Action onFailure = () => complete(true);
              var result = ads.showRewarded(ANALYTICS_NAME, revivePlacement);
              result.voidFold(onFailure, adResult => {
                var video = adResult.videoWatched;
                video.onComplete(complete);
              });
            }
          );
          var closeSub = backing.declineButton.onClick.join(backing.closeButton.onClick).join(handleBackSub).subscribeForOneEvent(
            NoOpDisposableTracker.instance, 
            _ => complete(false)
          );
          void complete(bool completed) {
            // Only the first of the ad and dismiss paths sets the result; later attempts just log
            // a warning.
            if (!p.tryComplete(completed) && Log.d.isWarn()) Log.d.warn($"{nameof(showPopup)} tried to complete twice!");
          }
          void onComplete(bool _) {
            popupAnimation.play(false);
            watchAdSub.Dispose();
            closeSub.Dispose();
            isActive = false;
          }
          f.onComplete(onComplete);
        }));
      }

      public void setActive(bool active) { backing.gameObject.SetActive(active); }

      public bool handleBack() {
        // Returns whether the popup consumed the back press.
        if (isActive) handleBackSub.push(unit);
        return isActive;
      }
    }
  }
}
