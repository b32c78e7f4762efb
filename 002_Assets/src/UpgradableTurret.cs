/*
 * Turret upgradable asset built on turret levels and keyed "turret".
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Minecraft/Upgradable/Turret")]
public class UpgradableTurret : UpgradableSO<TurretUpgradeData, TurretUpgradeDataWithPrice> {
    public override string preferencesKey { get; } = "turret";
}
