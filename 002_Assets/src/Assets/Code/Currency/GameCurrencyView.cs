/*
 * Shows a currency amount with an icon, a plus icon and a click zone. Init wires the view to
 * reactive data: it sets the sprite, builds a scale-in tween and a scale-out tween, and toggles
 * the plus icon and click zone from showPlusIcon. Each currencyAmount change starts
 * tweenCurrencyAmount, which moves the displayed number toward the target once per frame; the text
 * follows that number. setActive plays the show or hide animation, and hiding ends by deactivating
 * the GameObject.
 */
using System;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.dispose;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Tween.fun_tween;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Coroutine = com.beltelor.TLPLib.Concurrent.Coroutine;


namespace Assets.Code.Currency {
  using com.beltelor.TLPLib.Reactive;

  public class GameCurrencyView : MonoBehaviour {
    [SerializeField, NotNull] private Image gameCurrencyImage;
    [SerializeField, NotNull] private Text currencyText;
    [SerializeField, NotNull] private UIClickForwarder clickZone;
    [SerializeField, NotNull] private GameObject plusIcon;

    public class Init {
      private readonly GameCurrencyView backing;
      public Image gameCurrencyImage { get { return backing.gameCurrencyImage; } }
      public Text currencyText { get { return backing.currencyText; } }
      public Transform iconTransform => backing.gameCurrencyImage.transform;
      
      public IObservable<Unit> onViewClick => backing.clickZone.onClick;
      public Vector3 clickzonePos => backing.clickZone.transform.position;

      public IRxVal<bool> isActive => _isActive;

      public void setActive(bool active) {
        _isActive.value = active;
      }

      /// <summary>
      /// Starts false, so the view stays hidden until setActive(true).
      /// </summary>
      private readonly IRxRef<bool> _isActive = RxRef.a(false);

      public readonly Duration currencyTweenDuration = Duration.fromSeconds(2f);

      /// <summary>
      /// Number currently on screen; only the tween coroutines and the seeding below write it.
      /// </summary>
      private readonly RxRef<int> currentAmountDisplayed = new RxRef<int>(0);
      
      private readonly TweenTimelineElement animIn;
      private readonly TweenTimelineElement animOut;

      public Init(
        GameCurrencyView backing, IRxVal<int> currencyAmount, IRxVal<bool> showPlusIcon, Sprite currencySprite
      ) {
        this.backing = backing;
        // Subscriptions made with this disposer are tied to the view's GameObject lifetime.
        var disposer = backing.gameObject.asDisposableTracker();

        backing.gameCurrencyImage.sprite = currencySprite;

        animIn = Tweener.tweenScaleFrom(backing.transform, Vector3.zero, Eases.backOut, duration: .3f);
        // Shrinks to zero over 0.2 s, then deactivates the GameObject through a callback at the
        // end of the timeline.
        animOut = TweenTimeline.Builder.create()
          .append(Tweener.tweenScaleRelative(backing.transform, Vector3.zero, Eases.quadInOut, .2f))
          .append(new TweenCallback(_ => backing.gameObject.SetActive(false)))
          .build();

        // The click zone component is enabled only while the plus icon is shown.
        showPlusIcon.subscribe(backing.gameObject, show => {
          backing.plusIcon.SetActive(show);
          backing.clickZone.enabled = show;
        });

        // Seeded before binding, so the first tween runs from the real amount to itself and ends
        // on its first frame instead of counting up from 0.
        currentAmountDisplayed.value = currencyAmount.value;
        currentAmountDisplayed.subscribe(backing.gameObject, val => { backing.currencyText.text = val.ToString(); });

        currencyAmount.bind(disposer, targetAmount =>
          GameCurrencyView.tweenCurrencyAmount(currentAmountDisplayed, targetAmount, currencyTweenDuration)
        );
        // One manager an animation, so showing stops a hiding that still plays (its end would
        // deactivate the shown view).
        var showing = animIn.managed();
        var hiding = animOut.managed();
        _isActive.subscribe(disposer, active => {
          // Reactivated first, so a view that a finished hide deactivated can play its show
          // animation.
          backing.gameObject.SetActive(true);
          (active ? hiding : showing).stop();
          (active ? showing : hiding).play(restartIfPlaying: true);
        });
      }
    }
    
    /// Tweens currency view amount based on current amount, target amount and duration.
    /// Returns coroutine.
    public static Coroutine tweenCurrencyAmount(
      Ref<int> currentAmountDisplayed,
      int targetAmount,
      Duration maximumDuration,
      float durationPerUnit =.1f
    ) {
      var currencyAmountStart = currentAmountDisplayed.value;
      // Example with the defaults: going from 10 to 40 gives a difference of 30 and 30 × 0.1 = 3
      // s, which the 2 s Init duration clamps to 2 s.
      var currencyAmountDiff = Mathf.Abs(targetAmount - currencyAmountStart);

      // Clamped duration so that it doesn't take too long to tween currency amount
      var durationS = Mathf.Clamp(currencyAmountDiff * durationPerUnit, 0, maximumDuration.seconds);
      var animationProgress = 0f;

      return ASync.EveryFrame(() => {
        // Also ends the coroutine when there is nothing to move; with a zero duration this returns
        // before the division below.
        if (currentAmountDisplayed.value == targetAmount) return false;
        animationProgress += Time.deltaTime / durationS;
        // Lerp clamps progress to 1, so the value lands exactly on targetAmount and the next frame
        // stops. The int cast truncates, so a decreasing count drops below its start on the first
        // frame.
        currentAmountDisplayed.value = (int) Mathf.Lerp(currencyAmountStart, targetAmount, animationProgress);
        return true;
      });
    }
  }
}
