/*
 * Shows health on a legacy block bar: current health sets the active block count, maximum health
 * sets the total, and setActive toggles the bar's GameObject.
 */
using Assets.modules.legacy_block_bar;
using Code.Screens.PlayUI;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens.PlayUI {
  public class HealthBarBinding : HealthBinding {
    [SerializeField, NotNull] BlockBarLegacy bar;

    public override void setActive(bool active) => bar.gameObject.SetActive(active);
    
    protected override void onHealthUpdate(uint hp) => bar.activeActions = hp;

    protected override void onMaxHealthUpdate(uint hp) => bar.maxActions = hp;
  }
}
