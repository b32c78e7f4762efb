/*
 * Marks an IAP as consumable by overriding its type, and prints its uniqueId when converted to a
 * string.
 */
using System;
using AdvancedInspector;
using com.beltelor.ObroVia.Purchases.sweet_pricing;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Purchases {
  [Serializable]
  [AdvancedInspector(true)]
  public class ConsumableIAP : IAP {
    public override Type type => Type.Consumable;

    public override string ToString() => $"{nameof(ConsumableIAP)}({uniqueId})";
  }
}
