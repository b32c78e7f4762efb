/*
 * Consumable upgrade level that exposes one serialized Creature as creatureAddedToSpawnRoster. It
 * also inherits a purchase price.
 */
using UnityEngine.UI;
using UnityEngine;
using GenerationAttributes;
using System;
using com.beltelor.TLPLib.Functional;
using Code.Blocks;

[Serializable]
public class CreatureSpawnerUpgradeData : ConsumableUpgradeDataWithVisual {
    [SerializeField] Creature _creatureAddedToSpawnRoster;
    
    public Creature creatureAddedToSpawnRoster => _creatureAddedToSpawnRoster;
}
