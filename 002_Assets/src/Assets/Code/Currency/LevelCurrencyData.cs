/*
 * Abstract serializable base that holds a currency counter prefab and exposes it read-only.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Code.Currency {
  [Serializable]
  public abstract class LevelCurrencyData {
    /// <summary>
    /// FormerlySerializedAs keeps data saved under the old field name loading into this field.
    /// </summary>
    [SerializeField, NotNull]
    [FormerlySerializedAs("_coinsCounterPrefab")]
    private LevelCurrencyCounterViewPrefab _currencyCounterPrefab;
    public LevelCurrencyCounterViewPrefab currencyCounterPrefab => _currencyCounterPrefab;
  }
}
