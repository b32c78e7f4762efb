/*
 * Consumable sponge upgrade level that stores an unsigned block suction radius next to its price.
 */
using UnityEngine.UI;
using UnityEngine;
using GenerationAttributes;
using System;
using com.beltelor.TLPLib.Functional;

[Serializable]
public class SpongeUpgradeData : ConsumableUpgradeDataWithVisual {
    [SerializeField] uint _blockSuctionRadius;

    public uint blockSuctionRadius => _blockSuctionRadius;
}
