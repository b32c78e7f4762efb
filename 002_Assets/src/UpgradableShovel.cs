/*
 * Shovel mining speed upgradable asset. It reuses MiningSpeedData, binds it to MiningTool.Shovel
 * through miningTool, and has its own preferencesKey.
 */
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Extensions;
using static Code.Blocks.MiningTools;
using UnityEngine;


[CreateAssetMenu(menuName = "Minecraft/Upgradable/Shovel")]
public class UpgradableShovel : UpgradableSO<MiningSpeedData, MiningSpeedDataWithPrice> {
    public override Option<MiningTool> miningTool => MiningTool.Shovel.some();
    public override string preferencesKey { get; } = "shovel-mining-speed";
}
