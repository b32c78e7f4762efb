using System;

namespace Assets.Code.Currency {
  /// <summary>How the coins collected in a level are shown.</summary>
  [Serializable]
  public class LevelCoinsData : LevelCurrencyData {}

  /// <summary>How the premium currency collected in a level is shown.</summary>
  [Serializable]
  public class LevelPremiumCurrencyData : LevelCurrencyData {}
}
