/*
 * Consumable level data shared by the rocket and drill upgradables. It holds an unsigned block
 * count and a Duration, exposed as amountOfBlocksToDestroyInItsWay and timeToWaitBeforeEachBlock.
 */
using UnityEngine.UI;
using UnityEngine;
using GenerationAttributes;
using System;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Data;

[Serializable]
public class RocketUpgradeData : ConsumableUpgradeDataWithVisual {
    [SerializeField] uint _amountOfBlocksToDestroyInItsWay;
    [SerializeField] Duration _timeToWaitBeforeEachBlock;
    public uint amountOfBlocksToDestroyInItsWay => _amountOfBlocksToDestroyInItsWay;
    public Duration timeToWaitBeforeEachBlock => _timeToWaitBeforeEachBlock;
}
