/*
 * TNT upgradable asset built on TNT levels and keyed "tnt".
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Minecraft/Upgradable/Tnt")]
public class UpgradableTnt : UpgradableSO<TntUpgradeData, TntUpgradeDataWithPrice> {
    public override string preferencesKey { get; } = "tnt";
}
