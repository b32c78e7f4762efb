/*
 * Consumable laser upgrade level whose only added setting is a Duration, read back as
 * lifetimeDuration.
 */
using UnityEngine.UI;
using UnityEngine;
using GenerationAttributes;
using System;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Data;

[Serializable]
public class LaserUpgradeData : ConsumableUpgradeDataWithVisual {
    [SerializeField] Duration _lifetimeDuration;
    public Duration lifetimeDuration => _lifetimeDuration;
}
