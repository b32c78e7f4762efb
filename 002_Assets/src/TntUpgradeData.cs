/*
 * Consumable TNT upgrade level that carries a float price multiplier alongside its own purchase
 * price.
 */
using UnityEngine.UI;
using UnityEngine;
using GenerationAttributes;
using System;
using com.beltelor.TLPLib.Functional;


[Serializable]
public class TntUpgradeData : ConsumableUpgradeDataWithVisual {
    [SerializeField] float _priceMultiplier;

    public float priceMultiplier => _priceMultiplier;
}
