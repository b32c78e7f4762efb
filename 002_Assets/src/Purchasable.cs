using System;
using UnityEngine;
using Utils;

[Serializable]
public struct Purchasable { 
    [SerializeField] int _purchasePrice;

    public int purchasePrice => _purchasePrice;
}
