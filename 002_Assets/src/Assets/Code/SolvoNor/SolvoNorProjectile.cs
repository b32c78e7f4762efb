/*
 * Applies projectile damage scaled by the current damage multiplier of the assigned weapon.
 */
using Assets.Code.Weapons;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.SolvoNor {
  public class SolvoNorProjectile : ProjectileBase<SolvoNorEnemy> {
    
    [SerializeField] [NotNull] private Weapon weapon;

    protected override void hit(SolvoNorEnemy enemy) {
      var damageMultiplier = WeaponModel.a(weapon).getCurrentDamageMultiplier();
      // Example: a damage of 10 with a multiplier of 1.5 gives 15. The call goes through a
      // SolvoNorEnemy parameter, so the health bar is updated too.
      enemy.hit((float) damage * damageMultiplier);
    }
  }
}
