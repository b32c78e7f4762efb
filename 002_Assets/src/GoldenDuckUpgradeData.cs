/*
 * Consumable upgrade level with a float spawn rate and an unsigned egg count. Because the count is
 * unsigned, eggsToSpawn is never negative.
 */
using UnityEngine.UI;
using UnityEngine;
using GenerationAttributes;
using System;
using com.beltelor.TLPLib.Functional;

[Serializable]
public class GoldenDuckUpgradeData : ConsumableUpgradeDataWithVisual {
    [SerializeField] float _spawnRate;
    [SerializeField] uint _eggsToSpawn;

    public float spawnRate => _spawnRate; 
    public uint eggsToSpawn => _eggsToSpawn; 

}
