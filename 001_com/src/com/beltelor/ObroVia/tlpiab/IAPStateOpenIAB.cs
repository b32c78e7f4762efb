/*
 * Tracks one IAP's purchase state for the OpenIAB path. The store price and purchase details are
 * futures that stay pending until outside callers complete their promises. The purchased flag is
 * persisted by the base class.
 */
using com.beltelor.ObroVia.Purchases;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.tlpiab {
  class IAPStateOpenIAB : IAPStatePrefStored {
    internal readonly Promise<StorePrice> storePricePromise;
    readonly Promise<IAPPurchaseDetails> iapPurchaseDetailsPromise;

    public override Future<StorePrice> storePrice { get; }
    protected override Future<IAPPurchaseDetails> iapPurchaseDetails { get; }

    public IAPStateOpenIAB(IAP iap) : base(iap) {
      iapPurchaseDetails = Future<IAPPurchaseDetails>.async(out iapPurchaseDetailsPromise);
      storePrice = Future<StorePrice>.async(out storePricePromise);
    }

    /// <summary>
    /// A None clears and persists the purchased flag. A Some first completes the details future,
    /// then marks the IAP as purchased.
    /// </summary>
    public void setPurchasedWithDetails(Option<IAPPurchaseDetails> detailsOpt) {
      foreach (var details in detailsOpt) {
        iapPurchaseDetailsPromise.tryComplete(details);
      }
      setPurchased(detailsOpt.isSome);
    }

    public void setPurchased() { setPurchased(true); }
  }
}
