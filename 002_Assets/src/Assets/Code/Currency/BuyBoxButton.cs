/*
 * Drives a buy-box button's look from three reactive inputs: a visibility flag, the coin count and
 * the count of free boxes. Init wraps the component and exposes its transform, click stream and a
 * disposable tracker tied to its game object. The zipped subscription re-runs with the current
 * three values and decides affordability. It then shows either a gray box, which rotates while the
 * button is visible, or a colored, animated box with glitter. Callers show the button by setting
 * isActive.
 */
using DG.Tweening;
using System;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Components.dispose;
using JetBrains.Annotations;
using UnityEngine;
using DotK = com.beltelor.TLPLib.Extensions.UIExts;
using com.beltelor.TLPLib.Extensions;
using UnityEngine.UI;
using com.beltelor.TLPLib.dispose;

namespace Assets.Code.Currency {
  using com.beltelor.TLPLib.Reactive;
  public class BuyBoxButton : MonoBehaviour {
    [SerializeField, NotNull] DOTweenAnimation grayBoxRotateAnimation;
    [SerializeField, NotNull] DOTweenAnimation[] enabledBoxAnimations;
    [SerializeField, NotNull] ParticleSystem glitter;
    [SerializeField, NotNull] GameObject colorBox;
    [SerializeField, NotNull] GameObject grayBox;
    [SerializeField, NotNull] Text freeText;

    /// <summary>
    /// Private, so the component is created by Unity as an attached component rather than with new.
    /// </summary>
    BuyBoxButton() {}

    public class Init {
      public readonly Transform transform;
      public readonly IObservable<Unit> uiClick;
      /// <summary>
      /// Starts false, so the button is hidden until the caller sets it to true.
      /// </summary>
      public readonly IRxRef<bool> isActive = RxRef.a(false);
      public readonly IDisposableTracker tracker;

      public Init(BuyBoxButton backing, IRxVal<int> coins, int lotteryBoxPrice, IRxVal<int> freeBoxes) {
        transform = backing.transform;
        uiClick = backing.gameObject.uiClick();
        tracker = backing.gameObject.asDisposableTracker();

        // The subscription is bound to the button's game object, so it lives as long as that
        // object.
        isActive.zip(coins, freeBoxes, F.t).subscribe(
          backing.gameObject, tpl => {
            var (ia, c, f) = tpl;
            bool free = f > 0;
            // Any free box counts as affordable whatever the coins. Otherwise coins must reach
            // the price, so holding exactly the price shows the color box.
            bool haveEnoughMoney = c >= lotteryBoxPrice || free;

            backing.gameObject.SetActive(ia);
            // Example: price 100, coins 40, no free boxes gives an unaffordable box, so the gray
            // rotation plays while the button is shown and pauses when it is hidden.
            if (ia && !haveEnoughMoney) backing.grayBoxRotateAnimation.DOPlay();
            else backing.grayBoxRotateAnimation.DOPause();

            foreach (var anim in backing.enabledBoxAnimations) {
              // DORestart replays each enabled animation from its start on every update where the
              // box is shown and affordable.
              if (ia && haveEnoughMoney) anim.DORestart();
              else anim.DOPause();
            }
            // The free label depends only on the free-box count, not on the coins.
            backing.freeText.gameObject.SetActive(free);
            backing.glitter.gameObject.SetActive(haveEnoughMoney);
            backing.colorBox.SetActive(haveEnoughMoney);
            backing.grayBox.SetActive(!haveEnoughMoney);
          }
        );
      }
    }
  }
}
