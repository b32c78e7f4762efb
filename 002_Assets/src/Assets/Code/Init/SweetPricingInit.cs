/*
 * Starts fetching a pricing variant for a store as soon as it is constructed. Once that fetch has
 * finished, it converts into an initialized value built from the store's purchase items.
 */
using System.Collections.Generic;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.ObroVia.sweet_pricing;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Init {
  public struct SweetPricingInit {
    public readonly ISweetPricing agent;
    public readonly StoreId storeId;
    public readonly Future<Variant> variant;

    public SweetPricingInit(ISweetPricing agent, StoreId storeId) {
      this.agent = agent;
      this.storeId = storeId;
      variant = agent.fetch(storeId);
    }

    public Option<SweetPricingInitialized> toInitialized(IAP.Store store, IEnumerable<IAP> iaps) {
      // Copied into a local because a lambda inside a struct cannot capture this.
      var agent = this.agent;
      // Returns None while the variant future has not completed; the fetch is not retried.
      return variant.value.map(v => new SweetPricingInitialized(agent, v, iaps.toSweetPricingProperties(store, v)));
    }
  }
}
