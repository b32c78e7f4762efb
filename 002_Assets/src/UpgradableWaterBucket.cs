/*
 * Water bucket mining speed upgradable asset. It reuses MiningSpeedData, binds it to
 * MiningTool.WaterBucket through miningTool, and has its own preferencesKey.
 */
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Extensions;
using static Code.Blocks.MiningTools;
using UnityEngine;


[CreateAssetMenu(menuName = "Minecraft/Upgradable/WaterBucket")]
public class UpgradableWaterBucket : UpgradableSO<MiningSpeedData, MiningSpeedDataWithPrice> { 
    public override Option<MiningTool> miningTool => MiningTool.WaterBucket.some();
    public override string preferencesKey { get; } = "water-bucket-mining-speed";
}
