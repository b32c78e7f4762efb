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

    public override string ToString() => $"{GetType().Name}({uniqueId}, {nameof(amount)}: {amount})";
  }
}
