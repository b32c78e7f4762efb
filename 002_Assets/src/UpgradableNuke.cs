/*
 * Nuke upgradable asset built on nuke levels and keyed "nuke".
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Minecraft/Upgradable/Nuke")]
public class UpgradableNuke : UpgradableSO<NukeUpgradeData, NukeUpgradeDataWithPrice> {
    public override string preferencesKey { get; } = "nuke";
}
