/*
 * Car jump height upgradable asset, created from the asset menu, built on jump levels and keyed
 * "car-jump-height".
 */
using com.beltelor.TLPLib.Functional;
using UnityEngine;


[CreateAssetMenu(menuName = "Minecraft/Upgradable/CarJumpHeight")]
public class UpgradableCarJumpHeight : UpgradableSO<CarJumpHeightUpgradeData, CarJumpHeightUpgradeDataWithPrice> {
    public override string preferencesKey { get; } = "car-jump-height";
}
