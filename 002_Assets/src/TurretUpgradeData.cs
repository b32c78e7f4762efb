/*
 * Consumable turret upgrade level with a Duration plus a float range and fire rate. Each value is
 * read through a matching property.
 */
using UnityEngine.UI;
using UnityEngine;
using GenerationAttributes;
using System;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Data;

[Serializable]
public class TurretUpgradeData : ConsumableUpgradeDataWithVisual {
    [SerializeField] Duration _duration;
    [SerializeField] float _range;
    [SerializeField] float _fireRate;
    public Duration duration => _duration;
    public float range => _range;
    public float fireRate => _fireRate;
}
