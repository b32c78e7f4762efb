/*
 * Binds LevelData to TntUpgradeData, so each TNT level carries its data and a price.
 */
using System;

[Serializable]
public class TntUpgradeDataWithPrice : LevelData<TntUpgradeData> { }
