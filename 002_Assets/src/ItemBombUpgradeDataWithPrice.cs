/*
 * Binds LevelData to ItemBombUpgradeData, so each bomb level carries its data and a price.
 */
using System;

[Serializable]
public class ItemBombUpgradeDataWithPrice : LevelData<ItemBombUpgradeData> { }
