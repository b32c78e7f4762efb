/*
 * Deals melee damage to targetable enemies that enter a hit trigger. The MonoBehaviour switches
 * the trigger off at Start and plays its sound after each base attack. A separate Init object,
 * built with the hero type, a damage multiplier and a hit callback, listens for trigger entries
 * until it is disposed.
 */
using System;
using Assets.Code.Cars;
using Assets.Code.Cars.Projectiles;
using Assets.Code.Configuration;
using static Assets.Code.Screens.PlayScreen;
using Assets.Code.Screens.PlayUI;
using Assets.Code.Utils;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.unity_serialization;
using JetBrains.Annotations;
using unity_setting_handles;
using UnityEngine;

namespace Assets.Code.BenTen {
  public class BenTenAbilityMelee : BasicAttack, IMB_Start {
    /// <summary>
    /// Collider whose trigger entries count as melee hits; it is disabled in Start.
    /// </summary>
    [SerializeField, NotNull] private Collider2D _hitTrigger;
    /// <summary>
    /// Base damage passed to each hit enemy, scaled there by the multiplier.
    /// </summary>
    [SerializeField] private uint _damage;
    
    [Serializable]
    public struct PlayerMovementData {
      [SerializeField, NotNull] UnityOptionFloat _xSpeed, _ySpeed;
      [SerializeField] Duration _delay, _duration;
      public UnityOptionFloat xSpeed => _xSpeed;
      public UnityOptionFloat ySpeed => _ySpeed;
      public Duration delay => _delay;
      public Duration duration => _duration;
    }

    [Serializable, PublicAPI]
    public class UnityOptionPlayerMovementData : UnityOption<PlayerMovementData> {}
    public class Init : IDisposable {
      private readonly DisposableTracker dt = new DisposableTracker();

      public Init(
        BenTenAbilityMelee backing, BenTenPlayUI.HeroType heroType,
        Action onEnemyMeleeHit, HeroDamageMultiplier damageMultiplier
      ) {
        // The subscription is tied to dt, so Dispose stops further hits.
        backing._hitTrigger
          .gameObject.EnsureComponent<TriggerEnter2D>().triggerEnter
          .subscribe(dt, c => {
            if (c.CompareTag(Tags.Targetable)) {
              // The loop runs once if a BenTenEnemy is found under the collider and not at all
              // otherwise, so onEnemyMeleeHit fires only after a real hit.
              foreach (var enemy in c.GetComponentInChildrenOption<BenTenEnemy>()) {
                enemy.hit(backing._damage, damageMultiplier, heroType, BenTenEnemy.AttackType.Melee);
                onEnemyMeleeHit();
              }
            }
          });
      }

      public void Dispose() {
        dt.Dispose();
      }
    }

    /// <summary>
    /// Starts with the trigger off so nothing is hit outside an attack.
    /// </summary>
    public void Start() {
      _hitTrigger.enabled = false;
    }

    public override void attack(BaseCar car, EnableMovementControls enableMovementControlsFn, Option<IDash> dashOpt) {
      base.attack(car, enableMovementControlsFn, dashOpt);
      tryPlaySound();
    }
  }
}
