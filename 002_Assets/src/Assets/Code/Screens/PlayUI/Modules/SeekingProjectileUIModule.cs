/*
 * Wires a seeking-projectile fire button to a car's projectile binding. Init builds a PlayUIButton
 * whose predicate requires both actionsActive and canShoot, and a TargetSeeker that works with the
 * targetImage, the main camera and the collider target area. One per-frame callback drives both.
 * On each frame it fires at the seeker's current target if the button is down, shooting is allowed
 * and the cooldown has passed, then it updates the seeker. Disposing Init releases the seeker and
 * the per-frame callback through the shared tracker.
 */
using Assets.Code.Cars;
using Assets.Code.Cars.Projectiles;
using Assets.Code.Screens.PlayUI;
using Assets.Code.Transformers;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.ObroVia.Components.Controller;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using static Assets.Code.Screens.PlayUI.PlayUI;

namespace Assets.Code.Screens.PlayUI.Modules {
  public class SeekingProjectileUIModule : MonoBehaviour {
    [SerializeField, NotNull] private UIClickForwarder fireButtonClickForwarder;
    [SerializeField, NotNull] private GameObject fireButtonVisuals;
    [SerializeField, NotNull] private Image targetImage;
    /// <summary>
    /// Minimum seconds between shots, measured against Time.time. For example, with 1 and a last
    /// shot at 10.0, the next shot needs a frame where the time is above 11.0.
    /// </summary>
    [SerializeField] private float shootingCooldown = 1f;

    public class Init : System.IDisposable {
      private readonly DisposableTracker dt = new DisposableTracker();

      public readonly GameObject fireButtonVisuals;

      /// <summary>
      /// Starts at 0, so the first shot is possible only once Time.time is greater than
      /// shootingCooldown.
      /// </summary>
      private float lastProjectileShotTime;

      public Init(
        SeekingProjectileUIModule backing, CarSeekingProjectileBinding binding, 
        StandardPlayUIBase.StandardPlayUIBaseParameters parameters, Camera mainCamera, 
        Val<bool> actionsActive, Val<bool> canShoot, 
        Transform nonSeekingDirection, Rigidbody2D colliderTargetArea, 
        BaseCar car, PlayScreen.EnableMovementControls enableMovementControlsFn
      ) {
        fireButtonVisuals = backing.fireButtonVisuals;
        var fireButton = new PlayUIButton(
          backing, new[] { backing.fireButtonClickForwarder.gameObject },
          new[] { InputController.playerActions.x }, null,
          () => actionsActive.value && canShoot.value
        );

        var seeker = new TargetSeeker<Target>(
          parameters.car, backing.targetImage, mainCamera, canShoot,
          nonSeekingDirection, colliderTargetArea
        );
        // The `as` cast gives null when the car does not implement IDash. Any validation errors
        // are only logged, and setup goes on.
        var dashOpt = F.opt(car as IDash); 
        binding.validateDash(dashOpt).each(error => Log.d.error(error));
        dt.track(seeker);

        dt.track(ASync.EveryFrame(backing, () => {
          var time = Time.time;

          // The comparison is strict, so a frame landing exactly at the cooldown boundary does not
          // fire.
          if (fireButton.isDown && canShoot.value && lastProjectileShotTime + backing.shootingCooldown < time) {
            binding.fire(seeker.getTarget(), enableMovementControlsFn, dashOpt);
            lastProjectileShotTime = time;
          }

          seeker.update();
          return true;
        }));
      }

      public void Dispose() {
        dt.Dispose();
      }
    }
  }
}
