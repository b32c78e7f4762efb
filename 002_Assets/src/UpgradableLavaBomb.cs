/*
 * Lava bomb upgradable asset. It shares ItemBombUpgradeData with the water bomb and is told apart
 * by its preferencesKey.
 */
using com.beltelor.TLPLib.Functional;
using static Code.Blocks.MiningTools;
using UnityEngine;

[CreateAssetMenu(menuName = "Minecraft/Upgradable/LavaBomb")]
public class UpgradableLavaBomb : UpgradableSO<ItemBombUpgradeData, ItemBombUpgradeDataWithPrice> {
    public override string preferencesKey { get; } = "lava-bomb";
}
