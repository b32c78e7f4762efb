/*
 * Serializable value type that wraps one integer purchase price set in the inspector.
 */
using System;
using UnityEngine;

[Serializable]
public struct Purchasable { 
    [SerializeField] int _purchasePrice;

    public int purchasePrice => _purchasePrice;
}
