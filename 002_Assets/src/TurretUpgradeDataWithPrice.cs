/*
 * Binds LevelData to TurretUpgradeData, so each turret level carries its data and a price.
 */
using System;

[Serializable]
public class TurretUpgradeDataWithPrice : LevelData<TurretUpgradeData> { }
