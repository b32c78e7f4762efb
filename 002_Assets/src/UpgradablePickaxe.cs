/*
 * Pickaxe mining speed upgradable asset. It reuses MiningSpeedData, binds it to MiningTool.Pickaxe
 * through miningTool, and has its own preferencesKey.
 */
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Extensions;
using static Code.Blocks.MiningTools;
using UnityEngine;


[CreateAssetMenu(menuName = "Minecraft/Upgradable/Pickaxe")]
public class UpgradablePickaxe : UpgradableSO<MiningSpeedData, MiningSpeedDataWithPrice> { 
    public override Option<MiningTool> miningTool => MiningTool.Pickaxe.some();
    public override string preferencesKey { get; } = "pickaxe-mining-speed";
}
