/*
 * Binds LevelData to CreatureSpawnerUpgradeData, so each spawner level carries its data and a
 * price.
 */
using System;

[Serializable]
public class CreatureSpawnerUpgradeDataWithPrice : LevelData<CreatureSpawnerUpgradeData> { }
