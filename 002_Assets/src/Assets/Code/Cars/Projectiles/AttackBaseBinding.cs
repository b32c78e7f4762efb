/*
 * Base for car attacks set up in the inspector. It fires the attack's code events, can lock the
 * movement controls for a set time, and can schedule a dash with configured speeds after a delay.
 * Subclasses call attackBase from their own attack entry point. asSubType lets callers branch on
 * the concrete kind without casting.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using AdvancedInspector;
using static Assets.Code.BenTen.BenTenAbilityMelee;
using Assets.Code.Screens.PlayUI;
using Assets.modules.code_events.Events;
using Assets.modules.module_sounds;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;
using static Assets.Code.Screens.PlayScreen;
using com.beltelor.TLPLib.Concurrent;
using static UnityEngine.Object;
using Duration = com.beltelor.TLPLib.Data.Duration;

namespace Assets.Code.Cars.Projectiles {
  using JetBrains.Annotations;
  public abstract class AttackBaseBinding : MonoBehaviour {
    [SerializeField]
    [FormerlySerializedAs("onShootCodeEvent")]
    [NotNull]
    [CreateDerived]
    private CodeEvent[] _onAttack = CodeEvent.empty;

    [SerializeField] private UnityOptionDuration _disableMovementWhileAttacking;
    [SerializeField, NotNull] private UnityOptionPlayerMovementData _movePlayerWithAttack;
    public bool movementDisabledByAttack = false;

    public abstract Either<BasicAttack, CarSeekingProjectileBinding> asSubType();

    /// <summary>
    /// Returns an error message when a dash is configured but the car offers none, because
    /// attackBase then skips the dash silently.
    /// </summary>
    public Option<string> validateDash(Option<IDash> dashOpt) =>
      movePlayerWithAttack.isSome && dashOpt.isNone
        ? $"Dash is set on {name}, but car doesn't support it!".some()
        : F.none_;

    protected void attackBase(
      EnableMovementControls enableMovementControlsFn, Option<IDash> dashOpt
    ) {
      _onAttack.invoke();

      // Runs only when a duration is set. The controls are shown as disabled, and the flag stays
      // true until the delayed callback re-enables them.
      foreach (var d in _disableMovementWhileAttacking.value) {
        enableMovementControlsFn(PlayUI.ButtonState.DisabledWithVisuals);
        movementDisabledByAttack = true;
        ASync.WithDelay(d, () =>
                      {
                        enableMovementControlsFn(PlayUI.ButtonState.Enabled);
                        movementDisabledByAttack = false;
                      }
        );
      }

      // A dash is scheduled only when both the move data and the car's dash exist. For example,
      // with a delay of 0.2 s, the dash starts 0.2 s after the attack with the configured speeds
      // and duration.
      foreach (var moveData in _movePlayerWithAttack.value) {
        foreach (var dash in dashOpt) {
          ASync.WithDelay(moveData.delay, () =>
                                          dash.dash(moveData.xSpeed.value, moveData.ySpeed.value,
                                                    moveData.duration)
          );
        }
      }
    }

    [NotNull]
    public CodeEvent[] onAttack => _onAttack;

    public UnityOptionDuration disableMovementWhileAttacking =>
      _disableMovementWhileAttacking;
    public UnityOptionPlayerMovementData movePlayerWithAttack => _movePlayerWithAttack;

    public abstract float attackCooldown { get; }
  }
}
