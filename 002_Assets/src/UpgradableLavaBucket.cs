/*
 * Lava bucket mining speed upgradable asset. It reuses MiningSpeedData, binds it to
 * MiningTool.LavaBucket through miningTool, and has its own preferencesKey.
 */
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Extensions;
using static Code.Blocks.MiningTools;
using UnityEngine;


[CreateAssetMenu(menuName = "Minecraft/Upgradable/LavaBucket")]
public class UpgradableLavaBucket : UpgradableSO<MiningSpeedData, MiningSpeedDataWithPrice> {
    public override Option<MiningTool> miningTool => MiningTool.LavaBucket.some();
    public override string preferencesKey { get; } = "lava-bucket-mining-speed";
}
