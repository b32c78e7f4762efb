/*
 * Turns the tank's fire button, and the controller's x action, into a button that works only while
 * the actions are enabled. Each frame, while that button is held and the car's cannon cooldown has
 * passed since the last shot, it fires the car's projectile and notes the time. Dispose stops this
 * per-frame check.
 */
using System;
using Assets.Code.Cars.Projectiles;
using com.beltelor.ObroVia.Components.Controller;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using static Assets.Code.Screens.PlayUI.PlayUI;

namespace Assets.Code.Screens.PlayUI.Modules {
  /// <summary>The fire button of a tank: held down, the car's cannon fires once per its cooldown.</summary>
  public class TankPlayUIModule : MonoBehaviour {
    [SerializeField, NotNull] UIClickForwarder _fireButton;

    public class Init : IDisposable {
      readonly DisposableTracker dt = new DisposableTracker();
      /// <summary>
      /// Starting at float.MinValue lets the first press fire at once, whatever the cooldown.
      /// </summary>
      float lastShotTime = float.MinValue;

      public Init(
        TankPlayUIModule backing, StandardPlayUIBase.StandardPlayUIBaseParameters parameters,
        CarProjectileBinding projectileBinding, IRxVal<bool> actionsActive,
        PlayScreen.EnableMovementControls enableMovementControlsFn
      ) {
        var fireButton = new PlayUIButton(
          backing, new[] { backing._fireButton.gameObject }, new[] { InputController.playerActions.x }, null,
          () => actionsActive.value
        );
        dt.track(ASync.EveryFrame(backing, () => {
          // With a cooldown of 0.5 and a shot at 2.0, the next shot can come at 2.5 or later.
          if (fireButton.isDown && Time.time >= lastShotTime + projectileBinding.cooldown) {
            projectileBinding.fire(parameters.car, enableMovementControlsFn);
            lastShotTime = Time.time;
          }
          return true;
        }));
      }

      public void Dispose() => dt.Dispose();
    }
  }
}
