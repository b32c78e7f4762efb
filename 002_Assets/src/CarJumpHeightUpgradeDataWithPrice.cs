/*
 * Binds LevelData to CarJumpHeightUpgradeData, so each jump level carries its data and a price.
 */
using System;

[Serializable]
public class CarJumpHeightUpgradeDataWithPrice : LevelData<CarJumpHeightUpgradeData> { }
