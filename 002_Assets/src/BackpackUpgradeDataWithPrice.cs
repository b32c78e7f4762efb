/*
 * Binds LevelData to BackpackUpgradeData, so each backpack level carries its data and a price.
 */
using System;

[Serializable]
public class BackpackUpgradeDataWithPrice : LevelData<BackpackUpgradeData> { }
