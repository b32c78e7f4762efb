using System;
using com.beltelor.TLPLib.Binding;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Tween.fun_tween;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens.CarCustomization {
  /// <summary>
  /// A tab button of the customization screen: a toggle that pops its graphic when it is turned on.
  /// </summary>
  public class AnimatedToggleBinding : MonoBehaviour {
    [SerializeField, NotNull] ToggleBinding _toggle;
    [SerializeField, NotNull] UIClickForwarder _click;
    [SerializeField, NotNull] Transform _popTarget;
    [SerializeField] float _popScale = 1.15f, _popDuration = 0.15f;

    /// <summary>The button of one tab: it tells when it is clicked; disposing it hides the button.</summary>
    public class Init : IDisposable {
      readonly AnimatedToggleBinding backing;
      readonly DisposableTracker tracker = new DisposableTracker();
      public readonly Action onSelected;

      public com.beltelor.TLPLib.Reactive.IObservable<Unit> onClick => backing._click.onClick;

      public Init(AnimatedToggleBinding backing, Action onSelected) {
        this.backing = backing;
        this.onSelected = onSelected;
        backing._toggle.setEnabled(false);
      }

      public void show() => backing.gameObject.SetActive(true);

      /// <summary>Turning on plays the pop; turning off only switches the toggle.</summary>
      public void setSelected(bool selected) {
        var wasSelected = backing._toggle.isEnabled;
        backing._toggle.setEnabled(selected);
        if (selected && !wasSelected) {
          // The graphic starts big and shrinks back to its size.
          tracker.track(Tweener.tweenScale(
            backing._popTarget, Vector3.one * backing._popScale, Vector3.one, Eases.quadOut, backing._popDuration
          ).managed().play());
        }
      }

      public void Dispose() {
        tracker.Dispose();
        if (backing) backing.gameObject.SetActive(false);
      }
    }
  }
}
