/*
 * Binds LevelData to GoldenDuckUpgradeData, so each duck level carries its data and a price.
 */
using System;

[Serializable]
public class GoldenDuckUpgradeDataWithPrice : LevelData<GoldenDuckUpgradeData> { }
