/*
 * Serializable TagPrefab wrapper typed to LevelCurrencyCounterView, so Unity can store it.
 */
using System;
using com.beltelor.TLPLib.Data;

namespace Assets.Code.Currency {
  [Serializable]
  public class LevelCurrencyCounterViewPrefab : TagPrefab<LevelCurrencyCounterView> { }
}
