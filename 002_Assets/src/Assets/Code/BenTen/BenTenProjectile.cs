/*
 * A ranged projectile for one hero type that damages BenTenEnemy targets it hits. Before it
 * applies damage, it pushes the enemy to its hit subject. Enabled instances are listed in a shared
 * static tracker.
 */
using System;
using AdvancedInspector;
using Assets.Code.Configuration;
using Assets.Code.Screens;
using Assets.Code.Screens.PlayUI;
using com.beltelor.TLPLib.Components.dispose;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using HeroType = Assets.Code.Screens.PlayUI.BenTenPlayUI.HeroType;

namespace Assets.Code.BenTen {
  public class BenTenProjectile : ProjectileBase<BenTenEnemy>, IMB_OnEnable, IMB_OnDisable {
    [UnityEngine.SerializeField]
    HeroType heroType;

    [SerializeField]
    bool _fillsUltimateBar = true;

    public bool fillsUltimateBar => _fillsUltimateBar;

    readonly Subject<BenTenEnemy> _enemyHit = new Subject<BenTenEnemy>();

    /// <summary>
    /// Damage is multiplied by 1 until setDamageMultiplier replaces this value.
    /// </summary>
    HeroDamageMultiplier damageMultiplier = new HeroDamageMultiplier(1);

    public void setDamageMultiplier(HeroDamageMultiplier damageMultiplier) => this.damageMultiplier = damageMultiplier;

    #region NOCS

    /// <summary>
    /// Shared by all projectiles; OnEnable and OnDisable add and remove each instance.
    /// </summary>
    [HideInInspector]
    public static readonly ActiveInstanceTracker<BenTenProjectile> instances = new ActiveInstanceTracker<BenTenProjectile>();

    #endregion

    public void subscribeOnHit(Action act) {
      _enemyHit.subscribe(gameObject.asOnDisableDisposableTracker(), _ => act());
    }

    public void OnEnable() => instances.onEnable(this);
    public void OnDisable() => instances.onDisable(this);

    protected override void hit(BenTenEnemy enemy) {
      // Pushing before enemy.hit lets subscribeOnHit listeners run before the damage is applied.
      _enemyHit.push(enemy);
      enemy.hit(damage, damageMultiplier, heroType, BenTenEnemy.AttackType.Ranged);
    }
  }
}
