/*
 * Drill upgradable asset that reuses the rocket level data under its own key.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Minecraft/Upgradable/Drill")]
public class UpgradableDrill : UpgradableSO<RocketUpgradeData, RocketUpgradeDataWithPrice> {
    public override string preferencesKey { get; } = "drill";
}
