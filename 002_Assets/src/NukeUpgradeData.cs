/*
 * Consumable nuke upgrade level that adds a float explosion size multiplier to the inherited
 * purchase price.
 */
using UnityEngine.UI;
using UnityEngine;
using GenerationAttributes;
using System;
using com.beltelor.TLPLib.Functional;

[Serializable]
public class NukeUpgradeData : ConsumableUpgradeDataWithVisual {
    [SerializeField] float _explosionSizeMultiplier;
    public float explosionSizeMultiplier => _explosionSizeMultiplier;
}
