/*
 * Binds LevelData to CarSpeedUpgradeData, so each speed level carries its data and a price.
 */
using System;

[Serializable]
public class CarSpeedUpgradeDataWithPrice : LevelData<CarSpeedUpgradeData> { }
