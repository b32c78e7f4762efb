/*
 * Runs a cooldown-gated attack rotation for a car. Each fire walks the attack list from the
 * current index, rolls a percentage per attack and invokes the first one that passes, or else the
 * attack at the index. An invoked attack runs as a coroutine that performs a basic attack or fires
 * a projectile at the seeker's target, then marks the car as attacking for that attack's cooldown
 * before clearing the flag. That flag feeds back into attack enabling, and the stored cooldown is
 * what the base module waits for. A target seeker is updated every frame.
 */
using System;
using System.Collections;
using System.Collections.Immutable;
using Assets.Code.BenTen;
using Assets.Code.Cars;
using Assets.Code.Cars.Projectiles;
using Assets.Code.Transformers;
using com.beltelor.TLPLib.Collection;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using InControl;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static com.beltelor.TLPLib.Functional.F;

namespace Assets.Code.Screens.PlayUI.Modules {
  using com.beltelor.TLPLib.Data;
  #pragma warning disable 0649

  public class LoopingAttacksModule : CooldownModule {
    public class Init<T> : CooldownModule.Init where T : Target {
      readonly NonEmpty<ImmutableArray<IAttackData>> attackBindings;
      readonly IRxRef<bool> currentlyAttacking;
      Rng rng = Rng.now;
      readonly BaseCar car;
      readonly PlayScreen.EnableMovementControls enableMovementControlsFn;
      readonly TargetSeeker<T> seeker;
      readonly Option<IDash> dashOpt;
      int currentAttackIdx = 0;
      float currentAttackCooldown;

      /// <summary>
      /// Attacks are allowed only while actionsActive is true and no attack coroutine is running,
      /// so the same currentlyAttacking ref both gates attacks and is set by them.
      /// </summary>
      public Init(
        LoopingAttacksModule backing, NonEmpty<ImmutableArray<IAttackData>> attackBindings,
        IRxVal<bool> actionsActive, IRxRef<bool> currentlyAttacking,
        Image targetImage, Camera mainCamera, Transform nonSeekingDirection,
        Rigidbody2D colliderTargetArea, BaseCar car,
        PlayScreen.EnableMovementControls enableMovementControlsFn, Option<IDash> dashOpt,
        PlayerAction controllerAction
      ) : this(
        backing, attackBindings,
        currentlyAttacking, targetImage, mainCamera, nonSeekingDirection,
        colliderTargetArea, car,
        actionsActive.zip(
          currentlyAttacking.map(a => !a), F.and2
        ), enableMovementControlsFn, dashOpt, controllerAction
      ) {}

      Init(
        LoopingAttacksModule backing, NonEmpty<ImmutableArray<IAttackData>> attackBindings,
        IRxRef<bool> currentlyAttacking,
        Image targetImage, Camera mainCamera, Transform nonSeekingDirection,
        Rigidbody2D colliderTargetArea, BaseCar car,
        IRxVal<bool> attackEnabled,
        PlayScreen.EnableMovementControls enableMovementControlsFn, Option<IDash> dashOpt,
        PlayerAction controllerAction
      ) : base(backing, attackEnabled, controllerAction) {
        this.attackBindings = attackBindings;
        this.currentlyAttacking = currentlyAttacking;
        this.car = car;
        this.enableMovementControlsFn = enableMovementControlsFn;
        this.dashOpt = dashOpt;
        // The seeker shares attackEnabled and is tracked, so it is disposed together with this
        // module.
        seeker = new TargetSeeker<T>(
          car, targetImage, mainCamera, attackEnabled, nonSeekingDirection, colliderTargetArea
        );
        dt.track(seeker);

        // Until an attack runs, the base module uses the first attack's cooldown.
        currentAttackCooldown = attackBindings.head().attackBase.attackCooldown;
      }

      protected override void onUpdate() {
        base.onUpdate();
        seeker.update();
      }

      /// <summary>
      /// Example with two attacks at 30% and 100% and index 0: a roll of 50 fails the first and
      /// moves the index to 1, the second passes and fires, and the final increment wraps the index
      /// back to 0, so the next fire starts at the first attack again.
      /// </summary>
      protected override void fire() {
        var array = attackBindings.a;
        var length = array.Length;
        var atLeastOneAttackFired = false;
        for (var arrayIdx = 0; arrayIdx < length; arrayIdx++) {
          // Rolls happen only while no attack is running; the modulo wrap keeps currentAttackIdx
          // below length.
          if (!currentlyAttacking.value && currentAttackIdx < length) {
            array = attackBindings.a;
            var attackData = array[currentAttackIdx];
            // The ref argument advances the generator state; with percentToInvoke at 100, the
            // default, the check passes for every roll in the range.
            if (rng.nextIntInRange(percentRange, ref rng) < attackData.percentToInvoke) {
              invokeAttack(attackData);
              atLeastOneAttackFired = true;
              break;
            } else {
              increaseAttackIdx(length);
            }
          }
        }

        // divided on this protection if is in case when attack isn't currently
        // cooling downf and to protect cases when we need to fire
        if (!atLeastOneAttackFired && currentAttackIdx < length) {
          // When every roll failed, the attack at the current index fires anyway, so a fire call
          // that reaches here still invokes an attack.
          array = attackBindings.a;
          invokeAttack(array[currentAttackIdx]);
        }

        // Advances past the attack just used, so the next fire starts from the following one.
        increaseAttackIdx(length);
      }

      void invokeAttack(IAttackData attackData) {
        ASync.StartCoroutine(attackInnerCor(attackData.attackBase));
      }

      /// <summary>
      /// The left side of the subtype split is a basic attack performed by the car; the right side
      /// is a projectile aimed at the seeker's current target, cast to Target.
      /// </summary>
      IEnumerator attackInnerCor(AttackBaseBinding attack) {
        var subType = attack.asSubType();
        if (subType.leftValueOut(out var basicAttack)) {
          basicAttack.attack(car, enableMovementControlsFn, dashOpt);
        } else {
          var projectile = subType.__unsafeGetRight;
          projectile.fire(
            seeker.getTarget().mapLeft(a => a as Target),
            enableMovementControlsFn, dashOpt
          );
        }

        // Stores this attack's cooldown for getCooldown and raises the attacking flag, which
        // disables attacks through attackEnabled until the wait ends.
        currentAttackCooldown = attack.attackCooldown;
        currentlyAttacking.value = true;
        yield return new WaitForSeconds(currentAttackCooldown);
        
        currentlyAttacking.value = false;
      }

      /// <summary>
      /// Wraps modulo the attack count; the length check avoids a modulo by zero.
      /// </summary>
      void increaseAttackIdx(int length) {
        if (length > 0) {
          currentAttackIdx = (currentAttackIdx + 1) % length;
        }
      }

      /// <summary>
      /// Returns the cooldown of the most recently invoked attack.
      /// </summary>
      protected override float getCooldown() => currentAttackCooldown;
    }

    /// <summary>
    /// Percentage rolls are drawn from this range and compared with percentToInvoke.
    /// </summary>
    static readonly Range percentRange = new Range(0, 99);

    public interface IAttackData {
      AttackBaseBinding attackBase { get; }
      uint percentToInvoke     { get; }
    }

    [Serializable]
    public class MeleeAttackData : AttackData<BenTenAbilityMelee> {}

    [Serializable]
    public class BaseAttackData : AttackData<AttackBaseBinding> {}

    [Serializable]
    public abstract class AttackData<Attack>: IAttackData
      where Attack : AttackBaseBinding
    {
      [SerializeField] [NotNull] Attack _attack;
      /// <summary>
      /// Chance out of 100 that this attack is chosen when its turn comes; 100 means it is always
      /// chosen.
      /// </summary>
      [SerializeField] [Range(1, 100)] uint _percentToInvoke = 100;

      public AttackBaseBinding attackBase => _attack;
      public uint percentToInvoke => _percentToInvoke;
      public Attack attack => _attack;
    }
  }

  #pragma warning restore 0649
}
