/*
 * Golden duck upgradable asset, created from the asset menu, built on duck levels and keyed
 * "golden-duck".
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Minecraft/Upgradable/GoldenDuck")]
public class UpgradableGoldenDuck : UpgradableSO<GoldenDuckUpgradeData, GoldenDuckUpgradeDataWithPrice> { 
    public override string preferencesKey { get; } = "golden-duck";
}
