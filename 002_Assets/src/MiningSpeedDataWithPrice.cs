/*
 * Binds LevelData to MiningSpeedData, so each mining speed level carries its data and a price.
 */
using System;

[Serializable]
public class MiningSpeedDataWithPrice : LevelData<MiningSpeedData> { }
