/*
 * Consumable bomb upgrade level with two unsigned values: the amount spawned from the explosion
 * and the explosion radius. Both the lava bomb and the water bomb reuse it.
 */
using UnityEngine.UI;
using UnityEngine;
using GenerationAttributes;
using System;
using com.beltelor.TLPLib.Functional;

[Serializable]
public class ItemBombUpgradeData : ConsumableUpgradeDataWithVisual {
    [SerializeField] uint _amountSpawnedFromExplosion;
    [SerializeField] uint _explosionRadius;
    public uint amountSpawnedFromExplosion => _amountSpawnedFromExplosion;
    public uint explosionRadius => _explosionRadius;
}
