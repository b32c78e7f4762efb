using System;
using AdvancedInspector;
using JetBrains.Annotations;
using UnityEngine;

namespace com.beltelor.ObroVia.Purchases {
  /// <summary>A consumable that gives the player an amount of a virtual currency.</summary>
  [PublicAPI, Serializable, AdvancedInspector(true)]
  public abstract class VirtualCurrencyIAP : ConsumableIAP {
    [SerializeField] uint _amount;
    public uint amount => _amount;
    /// <summary>Given for free on top of amount.</summary>
    [SerializeField] uint _extraAmount;
    public uint extraAmount => _extraAmount;
    /// <summary>What the player is credited: amount and the free extra.</summary>
    public int totalAmount => (int) (_amount + _extraAmount);

    public override string ToString() => $"{GetType().Name}({uniqueId}, {nameof(amount)}: {amount})";
  }
}
