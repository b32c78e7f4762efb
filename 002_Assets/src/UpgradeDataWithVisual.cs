using System;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

/// <summary>
/// What one level of an upgrade gives, with the picture shown for it. Consumables can also be
/// bought one at a time.
/// </summary>
[Serializable]
public abstract class UpgradeDataWithVisual {
    [SerializeField] Sprite _visual;
    public Sprite visual => _visual;

    /// <summary>Some when this can be bought as a consumable.</summary>
    public abstract Option<Purchasable> asPurchasable { get; }
}
