/*
 * Laser upgradable asset built on laser levels and keyed "laser".
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Minecraft/Upgradable/Laser")]
public class UpgradableLaser : UpgradableSO<LaserUpgradeData, LaserUpgradeDataWithPrice> {
    public override string preferencesKey { get; } = "laser";
}
