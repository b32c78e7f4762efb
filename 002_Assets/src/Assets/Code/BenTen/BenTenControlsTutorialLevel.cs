/*
 * A scripted tutorial level that walks the player through each control in a fixed order. The
 * nested Init builds a chain of futures, each started by flatMap only after the previous step
 * completes: hero selected, reach melee enemy, melee enemy dead, damaged enough times, back off,
 * ranged enemy dead, reach the practice enemy, ultimate pressed. Each completed step writes the
 * next value into a shared reactive state. The control flags and the completed flag are derived
 * from that state, and every state after NotStarted is reported to analytics.
 */
using System;
using Assets.Code.Init;
using static Assets.Code.Screens.PlayScreen.Init.LevelInit;
using Assets.Code.Utils;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using unity_setting_handles;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace Assets.Code.BenTen {
  using com.beltelor.TLPLib.Reactive;
  public class BenTenControlsTutorialLevel : Level {
    public class Init : IDisposable {
      readonly DisposableTracker tracker = new DisposableTracker();

      /// <summary>
      /// The numbers become the analytics prefix, so renumbering changes the reported event names;
      /// 1 is unused.
      /// </summary>
      enum State : byte {
        NotStarted,
        GoTowardsMeleeEnemy = 2,
        EncounteredMeleeEnemy = 3,
        DestroyedMeleeEnemy = 4,
        GotDamagedByFire = 5,
        BackedOffFromDamage = 6,
        DestroyedRangedEnemy = 7,
        EncounteredUltimatePracticeEnemy = 8,
        Complete = 9,
      }

      readonly IRxRef<State> _state = RxRef.a(State.NotStarted);

      public readonly IRxVal<bool>
        forwardEnabled,
        backEnabled,
        meleeEnabled,
        rangedEnabled,
        ultimateEnabled,
        completed;

      public Init(
        BenTenControlsTutorialLevel backing, HealthManager healthManager,
        Subject<Unit> heroSelected, IObservable<Unit> ultimatePressed,
        LORVARELAnalytics analytics
      ) {
        // The filter lets only Complete through and maps it to true, so completed starts false and
        // turns true once.
        completed = _state.filter(a => a == State.Complete).toRxVal(false, _ => true);

        _state.filter(a => a != State.NotStarted).subscribe(tracker, state_ => {
          var motivo = (byte) state_;
          // Complete is reported under its own label, e.g. "9_DestroyedUltimatePracticeEnemy",
          // while GotDamagedByFire gives "5_GotDamagedByFire".
          var state = state_ == State.Complete ? "DestroyedUltimatePracticeEnemy" : state_.ToString();
          analytics.report(new AE_Eltanix_FTUE($"{motivo}_{state}"));
        });

        // Forward is allowed only in states where the next step needs the player to walk to a
        // trigger or enemy.
        forwardEnabled = _state.map(state =>
          state == State.GoTowardsMeleeEnemy || state == State.DestroyedMeleeEnemy
          || state == State.DestroyedRangedEnemy);
        backEnabled = _state.map(state => state == State.GotDamagedByFire);
        meleeEnabled = _state.map(state => state == State.EncounteredMeleeEnemy);
        rangedEnabled = _state.map(state => state == State.BackedOffFromDamage);
        ultimateEnabled = _state.map(state => state == State.EncounteredUltimatePracticeEnemy);

        tracker.track(heroSelected.toFuture().onCompleteCancellable(_ =>
          _state.value = State.GoTowardsMeleeEnemy
        ));

        // Because this waits on heroSelected, entering the trigger before a hero is chosen is
        // ignored; only colliders on the Wheel or Body layers count.
        var meleeCollided = heroSelected.toFuture().flatMap(_ =>
          backing._triggerReachedMeleeEnemy.triggerEnter
          .filter(collider2D => collider2D.gameObject.layer == (int) Layers.Wheel
            || collider2D.gameObject.layer == (int) Layers.Body).toFuture());
        tracker.track(meleeCollided.onCompleteCancellable(_ =>
          _state.value = State.EncounteredMeleeEnemy
        ));

        var meleeDestroyed = meleeCollided.flatMap(_ => backing.meleeEnemy.dead);
        tracker.track(meleeDestroyed.onCompleteCancellable(_ =>
          _state.value = State.DestroyedMeleeEnemy
        ));

        // Only health decreases are counted; with timesToGetDamaged at 3, the third drop completes
        // this future, and heals don't reset the count.
        var enoughDamage = meleeDestroyed.flatMap(_ =>
          healthManager.currentHealth
          .changes((hpPrev, hpCurr) => hpPrev > hpCurr)
          .toFuture(backing.timesToGetDamaged)
        );
        tracker.track(enoughDamage.onCompleteCancellable(_ => {
          // The invincibility cooldown is set in the same callback that enables moving back.
          healthManager.setInvincibilityCooldown(backing.invincibilityAfterDamaged.seconds);
          _state.value = State.GotDamagedByFire;
        }));

        var backedOff = enoughDamage.flatMap(_ =>
          backing._triggerBackedOff.triggerEnter
            .filter(collider2D => collider2D.gameObject.layer == (int) Layers.Wheel
              || collider2D.gameObject.layer == (int) Layers.Body).toFuture());
        tracker.track(backedOff.onCompleteCancellable(_ =>
          _state.value = State.BackedOffFromDamage
        ));

        var rangedDestroyed = backedOff.flatMap(_ => backing.rangedEnemy.dead);
        tracker.track(rangedDestroyed.onCompleteCancellable(_ =>
          _state.value = State.DestroyedRangedEnemy
        ));

        // The reach-boss trigger only counts after the ranged enemy is dead, so reaching it
        // earlier does not advance the tutorial.
        var reachedBoss = rangedDestroyed.flatMap(_ => backing._triggerReachedBoss.triggerEnter
            .filter(collider2D => collider2D.gameObject.layer == (int) Layers.Wheel
              || collider2D.gameObject.layer == (int) Layers.Body).toFuture());
        tracker.track(reachedBoss.onCompleteCancellable(_ =>
          _state.value = State.EncounteredUltimatePracticeEnemy
        ));

        var ultimatePressedAfterEncounteredDummyEnemy = reachedBoss.flatMap(_ => ultimatePressed.toFuture());
        tracker.track(ultimatePressedAfterEncounteredDummyEnemy.onCompleteCancellable(_ =>
          _state.value = State.Complete
        ));
      }

      /// <summary>
      /// Disposing cancels every pending step callback and the analytics subscription, so the state
      /// no longer changes after teardown.
      /// </summary>
      public void Dispose() {
        tracker.Dispose();
      }
    }

    [SerializeField, NotNull] Utils.TriggerEnter2D _triggerReachedMeleeEnemy;
    [SerializeField, NotNull] Utils.TriggerEnter2D _triggerBackedOff;
    [SerializeField, NotNull] Utils.TriggerEnter2D _triggerReachedBoss;

    [SerializeField, NotNull] BenTenEnemy meleeEnemy;
    [SerializeField, NotNull] BenTenEnemy rangedEnemy;
    /// <summary>
    /// Defaults are 20 seconds of invincibility after 3 hits; both can be overridden in the
    /// inspector.
    /// </summary>
    [SerializeField] Duration invincibilityAfterDamaged = Duration.fromSeconds(20);
    [SerializeField] uint timesToGetDamaged = 3;
    [SerializeField, NotNull] GameObject destroyOnInactiveTutorial;

    /// <summary>
    /// Only the referenced object is destroyed, not this level component.
    /// </summary>
    public void destroy() {
      Destroy(destroyOnInactiveTutorial);
    }
  }
}
