using Assets.modules.module_sounds;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;
using static Assets.Code.Screens.PlayScreen;
using ButtonState = Assets.Code.Screens.PlayUI.PlayUI.ButtonState;

namespace Assets.Code.Cars.Projectiles {
  /// <summary>
  /// A cannon on a car: each shot flies straight ahead from the shot position, with the car's own
  /// speed added. The car may stop being steerable for a while after each shot.
  /// </summary>
  public class CarProjectileBinding : MonoBehaviour {
    [SerializeField, NotNull] Transform _shotPosition;
    [SerializeField, NotNull] ProjectileMovement _projectilePrefab;
    [SerializeField] float _projectileSpeed = 20;
    [SerializeField] float _cooldown = 1;
    [SerializeField, NotNull] SoundInfoOption _shootingSound;
    [SerializeField, NotNull] UnityOptionDuration _disableMovementWhileShooting;

    /// <summary>Seconds between two shots.</summary>
    public float cooldown => _cooldown;

    public void fire(BaseCar car, EnableMovementControls enableMovementControlsFn) {
      foreach (var sound in _shootingSound.value) sound.play();
      var projectile = Instantiate(_projectilePrefab, _shotPosition.position, Quaternion.identity);
      projectile.body.velocity = car.body.velocity + (Vector2) _shotPosition.right * _projectileSpeed;

      foreach (var duration in _disableMovementWhileShooting.value) {
        enableMovementControlsFn(ButtonState.DisabledWithVisuals);
        ASync.WithDelay(duration, () => enableMovementControlsFn(ButtonState.Enabled));
      }
    }
  }
}
