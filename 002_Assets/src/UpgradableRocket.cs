/*
 * Rocket upgradable asset that shares its level data with the drill, keyed "rocket".
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Minecraft/Upgradable/Rocket")]
public class UpgradableRocket : UpgradableSO<RocketUpgradeData, RocketUpgradeDataWithPrice> {
    public override string preferencesKey { get; } = "rocket";
}
