/*
 * Shorthand that fetches an IAP's state from a provider and exposes it as a boolean observable.
 */
using com.beltelor.ObroVia.Purchases;
using com.beltelor.TLPLib.Reactive;

namespace com.beltelor.ObroVia.tlpiab {
  public static class IAPStateProviderExts {
    public static IRxVal<bool> isPurchased(this IAPStateProvider provider, IAP iap) { return provider.getState(iap).isPurchasedBool(); }
  }
}
