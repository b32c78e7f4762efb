/*
 * Drives a Unity Animator through its "speed" float parameter: fixed at 1 in the menu, otherwise
 * set to the value handed to setSpeed.
 */
using Assets.Code.CarVisuals;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Utilities;
using com.beltelor.TLPLib.Extensions;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.CarVisuals {
  public class CarAnimationWithAnimator : CarAnimationSimple {
    [NotNull]
    public Animator animator;

    public override void inMenuUpdate() {
      // Writes only while the Animator is active and enabled; a disabled Animator is left
      // untouched.
      if (animator.isActiveAndEnabled) {
        animator.SetFloat("speed", 1f);
      }
    }

    /// <summary>
    /// Overrides the CarAnimationSimple speed hook by forwarding the value unchanged.
    /// </summary>
    protected override void setSpeed(float speed) {
      if (animator.isActiveAndEnabled) {
        animator.SetFloat("speed", speed);
      }
    }
  }
}
