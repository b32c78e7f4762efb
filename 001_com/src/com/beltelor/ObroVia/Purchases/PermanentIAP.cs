/*
 * Defines a permanent IAP that passes its listing, price, Android SKU and optional pricing group
 * straight to the IAP base constructor. It also declares a named Serializable UnityOption wrapper
 * for it.
 */
using System;
using AdvancedInspector;
using com.beltelor.ObroVia.Purchases.sweet_pricing;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.unity_serialization;

namespace com.beltelor.ObroVia.Purchases {
  [Serializable]
  [AdvancedInspector(true)]
  public class PermanentIAP : IAP {
    public PermanentIAP(
      IAPListing defaultLanguageListing, Price price, string androidSku,
      Option<SweetPricingGroup> sweetPricing
    ) : base(defaultLanguageListing, price, androidSku, sweetPricing) {}

    public override Type type => Type.Permanent;

    public override string ToString() => $"{nameof(PermanentIAP)}({uniqueId})";
  }

  /// <summary>
  /// A concrete non-generic class that closes UnityOption over PermanentIAP and carries the
  /// Serializable attribute.
  /// </summary>
  [Serializable]
  public class UnityOptionPermanentIAP : UnityOption<PermanentIAP> {}
}
