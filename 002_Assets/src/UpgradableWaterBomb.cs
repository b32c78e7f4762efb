/*
 * Water bomb upgradable asset. It shares ItemBombUpgradeData with the lava bomb and is told apart
 * by its preferencesKey.
 */
using com.beltelor.TLPLib.Functional;
using static Code.Blocks.MiningTools;
using UnityEngine;

[CreateAssetMenu(menuName = "Minecraft/Upgradable/WaterBomb")]
public class UpgradableWaterBomb : UpgradableSO<ItemBombUpgradeData, ItemBombUpgradeDataWithPrice> {
    public override string preferencesKey { get; } = "water-bomb";
}
