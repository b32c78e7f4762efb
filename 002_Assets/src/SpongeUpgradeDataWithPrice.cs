/*
 * Binds LevelData to SpongeUpgradeData, so each sponge level carries its data and a price.
 */
using System;

[Serializable]
public class SpongeUpgradeDataWithPrice : LevelData<SpongeUpgradeData> { }
