/*
 * Binds LevelData to NukeUpgradeData, so each nuke level carries its data and a price.
 */
using System;

[Serializable]
public class NukeUpgradeDataWithPrice : LevelData<NukeUpgradeData> { }
