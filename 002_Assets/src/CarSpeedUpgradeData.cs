/*
 * Holds one car speed upgrade level with a single serialized speed value. asPurchasable is always
 * None.
 */
using UnityEngine.UI;
using UnityEngine;
using GenerationAttributes;
using System;
using com.beltelor.TLPLib.Functional;

[Serializable]
public class CarSpeedUpgradeData : UpgradeDataWithVisual {
    [SerializeField] float _carSpeed;
    public override Option<Purchasable> asPurchasable => Option<Purchasable>.None;
    public float carSpeed => _carSpeed;
}
