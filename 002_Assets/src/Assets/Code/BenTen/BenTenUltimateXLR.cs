/*
 * An ultimate ability that runs the base attack and then, through a callback from the caller,
 * ignores the time scale for a set duration.
 */
using System;
using AdvancedInspector;
using Assets.Code.Cars;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using UnityEngine;
using EnableMovementControls = Assets.Code.Screens.PlayScreen.EnableMovementControls;

namespace Assets.Code.BenTen {
  public class BenTenUltimateXLR : BenTenAbilityUltimate {
    [SerializeField, Help(HelpType.Info,
       "Defines the duration of how long the timescale will be ignored.")]
    Duration _ultimateDuration;

    public void attack(
      BaseCar car, EnableMovementControls enableMovementControlsFn,
      Option<IDash> dashOpt, Action<bool> ignoreTimeScale
    ) {
      base.attack(car, enableMovementControlsFn, dashOpt);
      ignoreTimeScale(true);
      // ignoreTimeScale gets true right after the base attack and false once _ultimateDuration has
      // passed.
      ASync.WithDelay(_ultimateDuration, () => ignoreTimeScale(false), this);
    }

    /// <summary>
    /// Lets callers that hold the base type find this variant and call the attack overload that
    /// takes the time-scale callback.
    /// </summary>
    public override Option<BenTenUltimateXLR> asXlrUltimate() => this.some();
  }
}
