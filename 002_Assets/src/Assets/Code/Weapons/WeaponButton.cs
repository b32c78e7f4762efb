/*
 * Shows a weapon's icon in one of three visual states and can play a short scale pulse on it. The
 * MonoBehaviour only holds scene references. The nested Init binds them to a WeaponModel: it
 * copies the model's icon into every icon image once, then switches states and runs the animation.
 */
using JetBrains.Annotations;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Tween.fun_tween;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Weapons
  {
  public class WeaponButton : MonoBehaviour
    {
    [SerializeField, NotNull] GameObject enabledGO;
    [SerializeField, NotNull] GameObject disabledGO;
    [SerializeField, NotNull] GameObject selectedGO;
    [SerializeField, NotNull] Image[] icons;
    [SerializeField, NotNull] UIClickForwarder click;

    public class Init
      {
      public enum State
        {
        Locked, Unlocked, Selected
        }

      readonly WeaponButton backing;
      public readonly WeaponModel model;
      public IObservable<Unit> onClick => backing.click.onClick;

      Option<TweenManager> runningAnim = F.none_;

      public Init(WeaponButton backing, WeaponModel model)
        {
        this.backing = backing;
        this.model = model;
        foreach (var c in backing.icons)
          {
          c.sprite = model.data.uiIcon;
          }
        }

      /// <summary>
      /// For any state, exactly one of the three objects is active. Selected hides both the enabled
      /// and disabled objects.
      /// </summary>
      public void setState(State state)
        {
        backing.enabledGO.SetActive(state == State.Unlocked);
        backing.disabledGO.SetActive(state == State.Locked);
        backing.selectedGO.SetActive(state == State.Selected);
        }

      public void playCtaAnimation()
        {
        // The previous timeline, if any, is disposed first so two tweens never scale the same
        // transform when this is called repeatedly.
        foreach (var anim in runningAnim)
          {
          anim.Dispose();
          }
        
        // Scales up to 1.3x over 0.7s with a bounce, then back to 1x over 0.2s, so the button ends
        // at its normal size.
        runningAnim = TweenTimeline.builder()
            .append(Tweener.tweenScale(backing.transform, Vector3.one, Vector3.one * 1.3f, Eases.bounceOut, .7f))
            .append(Tweener.tweenScale(backing.transform, Vector3.one * 1.3f, Vector3.one, Eases.linear, .2f))
            .build().managed().play(true).some();
        }
      }
    }
  }
