/*
 * Configures one hero's attacks, running animations and hit, death and revive events, and reacts
 * to health changes during play. Init takes the hero and play-time dependencies. It creates a
 * melee ability for each melee attack and subscribes to health changes, and keeps both in one
 * tracker that its Dispose releases. A health drop picks weak or strong hit events by its size,
 * sets an invincibility cooldown and schedules cooldown-end events through startCoroutine, which
 * keeps at most one delay pending.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Assets.Code.CarVisuals;
using Assets.Code.Configuration;
using Assets.Code.Screens.PlayUI;
using static Assets.Code.Screens.PlayUI.Modules.LoopingAttacksModule;
using Assets.modules.code_events.Events;
using JetBrains.Annotations;
using Assets.Code.Cars;
using Assets.Code.Cars.Projectiles;
using AdvancedInspector;
using com.beltelor.TLPLib.Collection;
using com.beltelor.TLPLib.Components.dispose;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.validations;
using UnityEngine;
using HealthManager = Assets.Code.Screens.PlayScreen.Init.LevelInit.HealthManager;
using HeroType = Assets.Code.Screens.PlayUI.BenTenPlayUI.HeroType;

namespace Assets.Code.BenTen {
  public partial class BenTenHero : MonoBehaviour {
    #region Inspector variables

    const string HP_MAN_GROUP = "HealthPointManagement";

    [SerializeField, NotNull, NonEmpty]
    MeleeAttackData[] _meleeAttacks;
    [SerializeField, NotNull, NonEmpty]
    BaseAttackData[] _rangedAttacks;

    [SerializeField, NotNull]
    BenTenAbilityUltimate _ultimateAttack;

    [SerializeField, NotNull]
    MultipleCarAnimations _runningAnimations;
    [SerializeField]
    HeroType _heroType;

    [SerializeField, Group(HP_MAN_GROUP)] OnHitCooldownEvents _weakHit;
    [SerializeField, Group(HP_MAN_GROUP)] OnHitCooldownEvents _strongHit;

    #endregion

    #region Properties

    /// <summary>
    /// Builds a new immutable array on each read; the NonEmpty attribute on _meleeAttacks is what
    /// keeps the wrapped value non-empty, and rangedAttacks follows the same rule.
    /// </summary>
    public NonEmpty<ImmutableArray<IAttackData>> meleeAttacks =>
      _meleeAttacks.upcast<MeleeAttackData, IAttackData>().ToImmutableArray().toNonEmpty().__unsafeGetValue;

    public NonEmpty<ImmutableArray<IAttackData>> rangedAttacks =>
      _rangedAttacks.upcast<BaseAttackData, IAttackData>().ToImmutableArray().toNonEmpty().__unsafeGetValue;

    public IEnumerable<AttackBaseBinding> allAttacks {
      get {
        // Ranged attacks come first in the sequence, then melee attacks.
        return _rangedAttacks.map(a => a.attack).Concat3(_meleeAttacks.map(a => a.attack));
      }
    }

    /// <summary>
    /// Starts as an empty disposable, so the first Dispose call from startCoroutine or
    /// stopCoroutines has no delay to cancel.
    /// </summary>
    IDisposable coroutine = F.emptyDisposable;

    [UsedImplicitly]
    public void stopCoroutines() {
      coroutine.Dispose();
    }

    /// <summary>
    /// Runs the events once the cooldown has passed. A cooldown still running is stopped first, so
    /// only the last hit's events fire; stopCoroutines stops it too.
    /// </summary>
    void startCoroutine(float cooldown, CodeEvent[] onCooldownEnd) {
      coroutine.Dispose();
      coroutine = ASync.WithDelay(cooldown, onCooldownEnd.invoke, this);
    }

    public BenTenAbilityUltimate ultimateAttack => _ultimateAttack;

    public MultipleCarAnimations runningAnimations => _runningAnimations;

    public HeroType heroType => _heroType;

    public OnHitCooldownEvents weakHit => _weakHit;

    public OnHitCooldownEvents strongHit => _strongHit;

    [SerializeField, Group(HP_MAN_GROUP), NotNull, CreateDerived] CodeEvent[] _onDeath = CodeEvent.empty;
    [SerializeField, Group(HP_MAN_GROUP), NotNull, CreateDerived] CodeEvent[] _onRevive = CodeEvent.empty;

    public CodeEvent[] onDeath => _onDeath;

    public CodeEvent[] onRevive => _onRevive;

    #endregion

    /// <summary>
    /// The same cooldown value sets the invincibility time and the delay before onCooldownEnd runs.
    /// </summary>
    [Serializable]
    public class OnHitCooldownEvents {
      [SerializeField] float _cooldown;
      public float cooldown => _cooldown;
      [SerializeField, NotNull, CreateDerived] CodeEvent[] _onHit = CodeEvent.empty;
      [SerializeField, NotNull, CreateDerived] CodeEvent[] _onCooldownEnd = CodeEvent.empty;
      public CodeEvent[] onHit => _onHit;
      public CodeEvent[] onCooldownEnd => _onCooldownEnd;
    }

    /// <summary>
    /// Holds the play-time wiring for one hero; everything it creates or subscribes to is tracked
    /// in dt.
    /// </summary>
    public class Init : IDisposable {
      public readonly BenTenHero backing;

      readonly DisposableTracker dt = new DisposableTracker();

      public Init(
        BenTenHero backing, Action onEnemyMeleeHit, IRxVal<bool> currentlyAttacking,
        HealthManager healthManager, HeroDamageMultiplier damageMultiplier
      ) {
        this.backing = backing;

        foreach (var melee in backing._meleeAttacks)
          dt.track(new BenTenAbilityMelee.Init(melee.attack, backing._heroType, onEnemyMeleeHit, damageMultiplier));

        dt.track(backing.coroutine);

        healthManager.currentHealth.changes().subscribe(dt, tpl => {
          var (oldHealth, newHealth) = tpl;
          // The cast makes the difference a whole number for the weak/strong choice below.
          var healthDiff = (int) (newHealth - oldHealth);

          // Revive fires only when health crosses from zero or below to above zero, and it runs
          // before the death and hit checks.
          if (oldHealth <= 0 && newHealth > 0) backing._onRevive.invoke();
          // The else-if means reaching exactly zero raises death events only, never hit events.
          if (newHealth == 0) backing._onDeath.invoke();
          else if (healthManager.isVulnerable() && healthDiff < 0) {
            // A drop from 5 to 4 gives -1 and picks weak hit events; a drop from 5 to 3 gives -2
            // and picks strong hit events.
            var events = healthDiff >= -1 ? backing._weakHit : backing._strongHit;
            // Invincibility is set even when the hit events below are skipped.
            healthManager.setInvincibilityCooldown(events.cooldown);
            // While the hero is attacking, or the ultimate has disabled movement, onHit is skipped
            // and no cooldown-end delay is started.
            if (!currentlyAttacking.value && !backing.ultimateAttack.movementDisabledByAttack) {
              events.onHit.invoke();
              backing.startCoroutine(events.cooldown, events.onCooldownEnd);
            }
          }
        });
      }

      public void Dispose() => dt.Dispose();
    }
  }
}
