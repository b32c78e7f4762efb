/*
 * Drives an extra-level button with three looks: locked, unlocked with gems left to collect, and
 * unlocked with every gem collected. Awake starts with the locked look. Each panel refresh works
 * out the look again from the unlock state and the per-gem collected prefs of the level. On the
 * first refresh that finds the level unlocked with gems left, a one-time tween moves and scales
 * the gems look out from over the locked look. A per-player pref records that it was shown, so it
 * is not played again.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code;
using Assets.Code.Models;
using Assets.Code.SolvoNor;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Tween.fun_tween;
using com.beltelor.TLPLib.Tween.fun_tween.path;
using UnityEngine;

namespace Code.Screens.ScreenElements {
  using com.beltelor.TLPLib.Reactive;
  public class ExtraLevelButtonSolvoNor : ExtraLevelButtonBase, IMB_Awake {
    [SerializeField]
    GameObject locked, unlockedAndHasGems, unlockedAndNoGemsLeft;
    [SerializeField]
    Vector3PathBehaviour _newlyUnlocked;

    /// <summary>
    /// Only the locked look shows until the first refresh sets the real state.
    /// </summary>
    public void Awake() {
      locked.gameObject.SetActive(true);
      unlockedAndHasGems.gameObject.SetActive(false);
      unlockedAndNoGemsLeft.gameObject.SetActive(false);
    }

    public override ExtraLevelButtonBase.Init create(ExtraLevelButtonBase backing, IDisposableTracker tracker,
                                IObservable<Unit> panelWasRefreshed, IRxVal<bool> levelIsUnlocked,
                                ExtraLevelId extraLevelId, WorldId worldId) {
      // backing must be an ExtraLevelButtonSolvoNor, or the cast throws.
      return new Init((ExtraLevelButtonSolvoNor) backing, tracker, panelWasRefreshed, levelIsUnlocked, extraLevelId, worldId);
    }

    public new class Init : ExtraLevelButtonBase.Init {
      public Init(ExtraLevelButtonSolvoNor backing, IDisposableTracker tracker,
                  IObservable<Unit> panelWasRefreshed, IRxVal<bool> levelIsUnlocked,
                  ExtraLevelId extraLevelId, WorldId worldId) : base(
        backing, tracker, panelWasRefreshed, levelIsUnlocked, extraLevelId, worldId
      ) {
        // This flag is per level and per player, so the unlock animation plays at most once for
        // each extra level.
        var unlockAnimShown = PrefVal.player.boolean($"bonus-level-unlock-anim-shown-{extraLevelId.prefKey}");
        // This is empty when the level has no collectable gems. In that case each refresh only
        // updates the locked object, and the two unlocked looks stay hidden as Awake left them.
        var maybeGemPrefs =
          extraLevelId.maybeCollectableGems.map(collectableGems =>
            collectableGems.fromImperative(gemId => GemRewardBinding.gemWasCollectedInLevel(worldId, extraLevelId.prefKey, gemId))
              .ToImmutableArray());

        panelWasRefreshed.subscribe(tracker, _ => {
            var isUnlocked = levelIsUnlocked.value;
            backing.locked.gameObject.SetActive(!isUnlocked);

            foreach (var gemPrefs in maybeGemPrefs) {
              // All returns true on an empty array, so a gem set with no entries counts as all
              // collected and takes the no-gems-left look.
              var allGemsCollected = gemPrefs.All(gemPref => gemPref.value);
              if (isUnlocked && !unlockAnimShown.value && !allGemsCollected) {
                // The flag is set before the tween starts. Any later refresh then takes the plain
                // branch instead of starting the animation again.
                unlockAnimShown.value = true;
                // The locked look is kept visible while the gems look animates from it, and it is
                // hidden only when the tween ends.
                backing.locked.gameObject.SetActive(true);
                backing.unlockedAndHasGems.gameObject.SetActive(true);

                // The gems look moves along the path and grows to 1.6x at the same time over one
                // second. After a 0.3 s delay, it springs back to normal size over 0.3 s.
                var t = TweenTimeline.parallel(
                    Tweener.tweenTransformByPath(
                      backing.unlockedAndHasGems.transform, 0f, 1f,
                      backing._newlyUnlocked.path, Eases.sineIn, 1f
                    ),
                    Tweener.tweenScale(
                      backing.unlockedAndHasGems.transform, Vector3.one, Vector3.one * 1.6f, Eases.quartIn,
                      1f
                    )
                  )
                  .appendWithDelay(
                    Duration.fromSeconds(0.3f),
                    Tweener.tweenScale(
                      backing.unlockedAndHasGems.transform, Vector3.one * 1.6f, Vector3.one,
                      Eases.elasticOut, 0.3f
                    )
                  )
                  .build()
                  .managed()
                  .play();
                // Tracking ties the tween's lifetime to the same tracker as the refresh
                // subscription.
                tracker.track(t);
                
                t.onEnd.toFuture().onComplete(evt => {
                  backing.locked.gameObject.SetActive(false);
                });
                
              } else {
                // When the level is unlocked, exactly one of the two unlocked looks shows, chosen
                // by whether every gem was collected. When it is locked, neither shows.
                backing.unlockedAndHasGems.gameObject.SetActive(isUnlocked && !allGemsCollected);
                backing.unlockedAndNoGemsLeft.gameObject.SetActive(isUnlocked && allGemsCollected);
              }
            }
          }
        );
      }
    }
  }
}
