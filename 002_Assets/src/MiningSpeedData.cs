/*
 * Non-consumable level holding one mining speed multiplier. The axe, pickaxe, shovel and both
 * bucket upgradables reuse it and are told apart by miningTool.
 */
using UnityEngine.UI;
using UnityEngine;
using GenerationAttributes;
using System;
using com.beltelor.TLPLib.Functional;
using static Code.Blocks.MiningTools;
using Code.Blocks;

[Serializable]
public class MiningSpeedData : UpgradeDataWithVisual {
    [SerializeField] float _miningSpeedMultiplier;

    public override Option<Purchasable> asPurchasable => Option<Purchasable>.None;
    public float miningSpeedMultiplier => _miningSpeedMultiplier;
}
