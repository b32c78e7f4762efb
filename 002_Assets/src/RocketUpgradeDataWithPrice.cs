/*
 * Binds LevelData to RocketUpgradeData, so each rocket or drill level carries its data and a
 * price.
 */
using System;

[Serializable]
public class RocketUpgradeDataWithPrice : LevelData<RocketUpgradeData> { }
