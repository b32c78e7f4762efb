/*
 * Ultimate attack that runs the base attack and then tries to play its sound. Subclasses can
 * override asXlrUltimate to expose themselves as the XLR variant, while this base returns none.
 */
using Assets.Code.Cars;
using Assets.Code.Cars.Projectiles;
using static Assets.Code.Screens.PlayScreen;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.validations;
using UnityEngine;
using F = com.beltelor.TLPLib.Functional.F;

namespace Assets.Code.BenTen {
  public class BenTenAbilityUltimate : BasicAttack {
    public virtual Option<BenTenUltimateXLR> asXlrUltimate() => F.none_;

    public override void attack(BaseCar car, EnableMovementControls enableMovementControlsFn, Option<IDash> dashOpt) {
      base.attack(car, enableMovementControlsFn, dashOpt);
      tryPlaySound();
    }
  }
}
