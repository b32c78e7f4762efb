/*
 * Runs a two-enemy controls tutorial as a fixed chain of futures. Each stage starts only after the
 * previous one completes: reach the first trigger, kill the first enemy, switch weapon, wait half
 * a second, reach the second trigger, kill the second enemy, then switch weapon again. Each
 * completed stage writes one value into a shared reactive state. The public flags for the UI are
 * derived from that state. Disposing the Init cancels the stage callbacks that are still pending.
 */
using Assets.Code.Utils;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using unity_setting_handles;
using UnityEngine;

namespace Assets.Code.SolvoNor {
  public class SolvoNorControlsTutorialLevel : Level {
    [SerializeField] [NotNull] private TriggerEnter2D _reachedFirstEnemy;
    [SerializeField] [NotNull] private TriggerEnter2D _reachedSecondEnemy;
    [SerializeField] [NotNull] private SolvoNorEnemy _firstEnemy;
    [SerializeField] [NotNull] private SolvoNorEnemy _secondEnemy;
    [SerializeField] [NotNull] private GameObject destroyOnInactiveTutorial;
    
    /// <summary>
    /// Values start at 1 and follow the order in which the chain below reaches them.
    /// </summary>
    enum State : byte {
      NotStarted = 1, ReachedFirstEnemy, FirstEnemyKilled, WeaponSwitched, ReachedSecondEnemy, SecondEnemyKilled, 
      Complete
    }

    /// <summary>
    /// Destroys the object set in the inspector for this purpose. Nothing in this class calls it.
    /// </summary>
    public void destroy() {
      Destroy(destroyOnInactiveTutorial);
    }

    public class Init : System.IDisposable {
      private readonly DisposableTracker tracker = new DisposableTracker();
      /// <summary>
      /// This is the only state the stage callbacks write. It is what the three flags below are
      /// mapped from.
      /// </summary>
      private readonly IRxRef<State> _state = RxRef.a<State>(State.NotStarted);
      public readonly IRxVal<bool> weaponSwitchEnabled, goEnabled, completed;

      public void Dispose() {
        tracker.Dispose();
      }

      public Init(
        SolvoNorControlsTutorialLevel backing,
        IRxVal<bool> isFirstWeapon
      ) {
        weaponSwitchEnabled = _state.map(state => state == State.FirstEnemyKilled || state == State.SecondEnemyKilled);
        // Movement is enabled before the first trigger is reached, and again after the first
        // weapon switch until the second trigger is reached.
        goEnabled = _state.map(state => state == State.NotStarted || state == State.WeaponSwitched);
        // This stays false until the state becomes Complete, and true from then on.
        completed = _state.filter(state => state == State.Complete).toRxVal(false, _ => true);

        var f = 
          backing._reachedFirstEnemy.triggerEnter
            .filter(collider2D => collider2D.gameObject.layer == (int) Layers.Wheel || collider2D.gameObject.layer == (int) Layers.Body)
            .toFuture();
        
        tracker.track(
          f.onCompleteCancellable(
            _ => {
              // The trigger is deactivated once it has been used.
              backing._reachedFirstEnemy.gameObject.SetActive(false);
              _state.value = State.ReachedFirstEnemy;
            }
          )
        );
        
        var f2 = f.flatMap(_ => backing._firstEnemy.dead);
        
        tracker.track(
          f2.onCompleteCancellable(
            _ => {
              _state.value = State.FirstEnemyKilled;
            }
          )
        );

        // This waits for the next change of the weapon flag after the first enemy dies. The new
        // value itself is ignored.
        var f3 = f2.flatMap(_ => isFirstWeapon.changes().discardValue().toFuture());

        // Adds a 0.5 s pause between the switch and the WeaponSwitched state.
        var f4 = f3.flatMap(__ => Future.delay(Duration.fromSeconds(0.5f), F.unit));

        tracker.track(
          f4.onCompleteCancellable(
            _ => {
              _state.value = State.WeaponSwitched;
            }
          )
        );

        // The second trigger is only listened to after the switch delay has passed. Entering it
        // earlier does not advance the tutorial.
        var f5 =
          f4.flatMap(
            _ => 
              backing._reachedSecondEnemy.triggerEnter
                .filter(collider2D => collider2D.gameObject.layer == (int) Layers.Wheel || collider2D.gameObject.layer == (int) Layers.Body)
                .toFuture()
          );
        
        tracker.track(
          f5.onCompleteCancellable(
            _ => {
              backing._reachedSecondEnemy.gameObject.SetActive(false);
              _state.value = State.ReachedSecondEnemy;
            }
          )
        );
        
        var f6 = f5.flatMap(_ => backing._secondEnemy.dead);
        
        tracker.track(
          f6.onCompleteCancellable(
            _ => {
              _state.value = State.SecondEnemyKilled;
            }
          )
        );
        
        // A second weapon change, after the second enemy dies, finishes the tutorial.
        var f7 = f6.flatMap(_ => isFirstWeapon.changes().discardValue().toFuture());
        
        tracker.track(
          f7.onCompleteCancellable(
            _ => {
              _state.value = State.Complete;
            }
          )
        );
      }
    }
  }
}
