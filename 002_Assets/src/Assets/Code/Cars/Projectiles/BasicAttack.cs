/*
 * Base for concrete attacks that adds an optional shooting sound and a fire cooldown to the shared
 * attack behaviour. The default attack runs only the shared steps, so subclasses override it to
 * add their own effect.
 */
using System;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.unity_serialization;
using JetBrains.Annotations;
using Assets.modules.module_sounds;
using UnityEngine;
using static Assets.Code.Screens.PlayScreen;
using static Assets.modules.module_sounds.AudioSettings;
using static com.beltelor.TLPLib.Functional.F;

namespace Assets.Code.Cars.Projectiles {
  public abstract class BasicAttack : AttackBaseBinding {
    [Serializable] public class ShootingSound : UnityOption<SoundInfo> {}
    
    [NotNull] public ShootingSound shootingSound;
    public float fireCooldown = 1;

    public virtual void attack(
      BaseCar car, EnableMovementControls enableMovementControlsFn, Option<IDash> dashOpt
    ) => attackBase(enableMovementControlsFn, dashOpt);

    public override Either<BasicAttack, CarSeekingProjectileBinding> asSubType() => this;

    /// <summary>
    /// Plays nothing when no sound is configured or when global sounds are switched off.
    /// </summary>
    protected void tryPlaySound() {
      foreach (var sound in shootingSound.value) {
        if (soundsEnabled.value) {
          sound.play(1f, 0f);
        }
      }
    }
    
    public override float attackCooldown => fireCooldown;
  }
}
