/*
 * Drives a hero picker screen. Five hero buttons share one reactive selected-hero value that
 * starts at the first hero: each button redraws its Active, Inactive or Locked state from it, and
 * clicks on unlocked buttons write to it. While the picker is active, each selection spawns a
 * named clone of that hero's prefab under a parent and destroys the clone it replaces. A confirm
 * click publishes the current selection, and two looping line spins get a short speed boost on
 * every swap. All subscriptions, tweens and clones are owned by one disposable tracker released in
 * Dispose.
 */
using System;
using System.Collections.Immutable;
using Assets.Code.BenTen;
using Code.Screens.PlayUI.BenTen;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Tween.fun_tween;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Assets.Code.Screens.PlayUI.Modules {
  using com.beltelor.TLPLib.Reactive;
  public class BenTenHeroSelectBinding : MonoBehaviour {
    #pragma warning disable 0649

    [SerializeField] [NotNull] BenTenHeroSelectButton heroFA;
    [SerializeField] [NotNull] BenTenHeroSelectButton heroHB;
    [SerializeField] [NotNull] BenTenHeroSelectButton heroCB;
    [SerializeField] [NotNull] BenTenHeroSelectButton heroDH;
    [SerializeField] [NotNull] BenTenHeroSelectButton heroXLR;
    [SerializeField] [NotNull] UIClickForwarder select;
    [SerializeField] [NotNull] Transform heroParent;
    [SerializeField] [NotNull] Transform rotatingLines1, rotatingLines2;
    [SerializeField] [NotNull] Text heroNameText;
    [SerializeField] [NotNull] AnimationCurve lineAnimBoostCurve;

    #pragma warning restore 0649

    public ImmutableArray<BenTenHeroSelectButton> allHeroButtons => ImmutableArray.Create(
      heroFA, heroHB, heroCB, heroDH, heroXLR
    );

    public class Init : IDisposable {
      readonly BenTenHeroSelectBinding backing;
      readonly DisposableTracker dt = new DisposableTracker();
      readonly TweenManager lineAnim1, lineAnim2;
      /// <summary>
      /// Starts false, so no hero clone exists until setActive(true) is called.
      /// </summary>
      readonly IRxRef<bool> isActive = RxRef.a(false);
      /// <summary>
      /// Emits the selected hero's prefab each time the select forwarder is clicked; it reads the
      /// value at click time and does not emit on selection changes alone.
      /// </summary>
      public readonly IObservable<BenTenHeroPrefab> heroChosen;

      public Init(BenTenHeroSelectBinding backing, int worldsUnlocked) {
        this.backing = backing;
        var selectedHero = RxRef.a(backing.heroFA.heroPrefab);
        // Two endless linear spins around z in opposite directions, a full turn every 9 seconds
        // for the first and every 15 for the second; boostLineRotation later raises their
        // timescales.
        lineAnim1 = Tweener.tweenLocalRotation(
          backing.rotatingLines1, Vector3.zero, Vector3.forward * -360, Eases.linear, 9
        ).managed(TweenManager.Loop.forever());
        lineAnim2 = Tweener.tweenLocalRotation(
          backing.rotatingLines2, Vector3.zero, Vector3.forward * 360, Eases.linear, 15
        ).managed(TweenManager.Loop.forever());
        dt.track(lineAnim1);
        dt.track(lineAnim2);

        heroChosen = backing.select.onClick.map(_ => selectedHero.value);
        ubt(backing.heroFA, 1);
        ubt(backing.heroHB, 2);
        ubt(backing.heroCB, 3);
        ubt(backing.heroDH, 4);
        ubt(backing.heroXLR, 5);

        // A button unlocks when its world number is at most worldsUnlocked; with worldsUnlocked =
        // 3 the first three heroes are selectable and the last two show Locked. Locked buttons get
        // no click handler, so they cannot change the selection.
        void ubt(BenTenHeroSelectButton button, int minWorldToUnlock) {
          var unlocked = minWorldToUnlock <= worldsUnlocked;
          selectedHero.subscribe(
            dt, h => button.setState(
              h == button.heroPrefab ? BenTenHeroSelectButton.State.Active :
              unlocked               ? BenTenHeroSelectButton.State.Inactive :
              BenTenHeroSelectButton.State.Locked
            )
          );
          if (unlocked) {
            button.onClick.subscribe(dt, _ => { selectedHero.value = button.heroPrefab; });
          }
        }

        // Recomputes when either the selection or isActive changes; when active it clones the
        // prefab as a side effect and moves the clone to the UI layer, otherwise it yields none so
        // no hero is shown.
        var heroVisual = selectedHero.zip(isActive, F.t).map(tpl => {
          var (hero, isActive) = tpl;
          if (isActive) {
            backing.heroNameText.text = heroText(hero.prefab.heroType);
            var heroClone = hero.prefab.clone(parent: backing.heroParent);
            heroClone.gameObject.setLayerRecursively((int) unity_setting_handles.Layers.UI);
            return heroClone.some();
          }

          return F.none_;
        });
        // boost rotation animation speed for a little bit when changing a hero
        heroVisual.changes().subscribe(dt, tpl => {
          boostLineRotation();

          foreach (var hero in tpl._1) Object.Destroy(hero.gameObject);
        });
        // On Dispose, the clone still held as the current value is destroyed as well.
        dt.track(new Subscription(() => {
          foreach (var hero in heroVisual.value) Object.Destroy(hero.gameObject);
        }));
      }

      /// <summary>
      /// Maps each hero type to its display name; any other value throws.
      /// </summary>
      string heroText(BenTenPlayUI.HeroType type) {
        switch (type) {
          case BenTenPlayUI.HeroType.FourArms:    return "FOUR ARMS";
          case BenTenPlayUI.HeroType.HeatBlast:   return "HEAT BLAST";
          case BenTenPlayUI.HeroType.CannonBolt:  return "CANNON BOLT";
          case BenTenPlayUI.HeroType.DiamondHead: return "DIAMOND HEAD";
          case BenTenPlayUI.HeroType.XLR8:        return "XLR8";
          default:
            throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }
      }

      /// <summary>
      /// Drives both timescales from 1 to 10 over one second, with the inspector curve reshaping
      /// the progress; each boost tween is tracked, so Dispose also releases it.
      /// </summary>
      void boostLineRotation() {
        dt.track(Tweener.tweenFloat(
          1, 10, new Ease(backing.lineAnimBoostCurve.Evaluate), 1, v => cfx(v)
        ).managed().play());
      }

      /// <summary>
      /// Besides pausing the spin and hiding the object, flipping isActive makes heroVisual spawn
      /// the selected hero on true and drop it on false.
      /// </summary>
      public void setActive(bool enabled) {
        if (enabled) lineAnim1.play(); else lineAnim1.stop();
        if (enabled) lineAnim2.play(); else lineAnim2.stop();
        backing.gameObject.SetActive(enabled);
        isActive.value = enabled;
      }

      public void Dispose() {
        dt.Dispose();
      }

      void cfx(float v) {
        lineAnim1.timescale = v;
        lineAnim2.timescale = v;
      }
    }
  }
}
