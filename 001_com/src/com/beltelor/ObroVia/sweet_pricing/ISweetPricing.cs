using System.Collections.Generic;
using com.beltelor.TLPLib.Concurrent;

namespace com.beltelor.ObroVia.sweet_pricing {
  /// <summary>SweetPricing's dynamic pricing: which price variant this player gets.</summary>
  public interface ISweetPricing {
    Future<Variant> fetch(StoreId id);
    void trackViewStore(Variant variant, IEnumerable<Properties> productsList);
    void trackPurchase(SPSku sku, string inappPurchaseData, string inappSignature);
  }

  /// <summary>The price variant picked for this player: the SKU to sell for each product.</summary>
  public interface Variant {
    SPSku getProductSku(ProductId id);
  }
}
