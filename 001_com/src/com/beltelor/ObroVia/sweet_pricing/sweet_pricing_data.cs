/*
 * Plain data holders for sweet pricing: the state after setup, which can report a store view, an
 * app key and store id pair, and a store SKU paired with an optional sweet pricing SKU.
 */
namespace com.beltelor.ObroVia.sweet_pricing {
  using System.Collections.Generic;
  using com.beltelor.TLPLib.Functional;

  public struct SweetPricingInitialized {
    public readonly ISweetPricing agent;
    public readonly Variant variant;
    /// <summary>
    /// Private; only trackViewStore reads it, and ToString leaves it out.
    /// </summary>
    readonly IEnumerable<Properties> properties;

    public SweetPricingInitialized(
      ISweetPricing agent, Variant variant, IEnumerable<Properties> properties
    ) {
      this.agent = agent;
      this.variant = variant;
      this.properties = properties;
    }

    /// <summary>
    /// Sends the stored variant and properties to the agent and can be called more than once with
    /// the same data.
    /// </summary>
    public void trackViewStore() { agent.trackViewStore(variant, properties); }

    public override string ToString() {
      return $"{nameof(SweetPricingInitialized)}({variant})";
    }
  }
  
  public class SweetPricingBakedData {
    public readonly AppKey appKey;
    public readonly StoreId storeId;

    public SweetPricingBakedData(AppKey appKey, StoreId storeId) {
      this.appKey = appKey;
      this.storeId = storeId;
    }
  }

  public struct StoreAndSPSkus {
    public readonly Option<SPSku> sweetPricing;
    public readonly string store;

    public StoreAndSPSkus(Option<SPSku> sweetPricing, string store) {
      this.sweetPricing = sweetPricing;
      this.store = store;
    }

    public override string ToString() {
      // Prints both SKUs, with the optional one shown through Option's own text.
      return $"{nameof(StoreAndSPSkus)}[{nameof(store)}: {store}, {nameof(sweetPricing)}: {sweetPricing}]";
    }
  }
}
