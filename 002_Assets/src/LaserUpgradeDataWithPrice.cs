/*
 * Binds LevelData to LaserUpgradeData, so each laser level carries its data and a price.
 */
using System;

[Serializable]
public class LaserUpgradeDataWithPrice : LevelData<LaserUpgradeData> { }
