/*
 * Shows the running count of collected currency next to its sprite and pulses the icon on each new
 * value. Init builds a managed scale tween from the icon's current scale to 1.2 over 0.1 seconds,
 * set to loop as a single yo-yo. It registers the tween's stop with the tracker. Each emitted
 * count writes the text and replays the pulse forward. Dispose stops the tween and destroys the
 * view's game object.
 */
using System;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using com.beltelor.TLPLib.Tween.fun_tween;

namespace Assets.Code.Currency {
  using com.beltelor.TLPLib.Reactive;
  public class LevelCurrencyCounterView : MonoBehaviour {
    [SerializeField, NotNull] Text _count;
    [SerializeField, NotNull] Image _image;

    public class Init : IDisposable {
      readonly LevelCurrencyCounterView backing;
      readonly IDisposableTracker tracker = new DisposableTracker();

      public Init(LevelCurrencyCounterView backing, IObservable<uint> collectedCurrency, Sprite currencySprite) {
        this.backing = backing;

        backing._image.sprite = currencySprite;
        backing._image.preserveAspect = true;

        // The start scale is read once here, so every pulse goes out from this scale and back to
        // it.
        var manager = backing._image.transform.tweenScale(
          backing._image.transform.localScale,
          Vector3.one * 1.2f,
          Eases.quadIn,
          0.1f
        ).managed(TweenManager.Loop.singleYoYo, TweenTime.OnUpdate);
        tracker.track(new Subscription(manager.stop));

        collectedCurrency.subscribe(
          tracker, coins => {
            backing._count.text = coins.ToString();
            manager.play(goingForward: true);
          }
        );
      }

      public void Dispose() {
        tracker.Dispose();
        UnityEngine.Object.Destroy(backing.gameObject);
      }
    }
  }
}
