/*
 * Keeps an IAP's purchased flag in a player preference keyed by "purchase|" plus the IAP's unique
 * id, and mirrors it into a reactive value that subclasses update through setPurchased.
 */
using com.beltelor.ObroVia.Purchases;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace com.beltelor.ObroVia.tlpiab {
  class IAPStatePrefStored : IAPState {
    protected readonly PrefVal<bool> purchasedPrefVal;
    protected readonly IRxRef<Option<Future<IAPPurchaseDetails>>> _everBeenPurchased = RxRef.a(Option<Future<IAPPurchaseDetails>>.None);
    public IRxVal<Option<Future<IAPPurchaseDetails>>> isPurchased { get { return _everBeenPurchased; } }

    public virtual Future<StorePrice> storePrice { get { return Future<StorePrice>.unfulfilled; } }
    protected virtual Future<IAPPurchaseDetails> iapPurchaseDetails { get { return Future<IAPPurchaseDetails>.unfulfilled; } }

    public IAPStatePrefStored(IAP iap) {
      purchasedPrefVal = PrefVal.player.boolean("purchase|" + iap.uniqueId, false);
      // Seeds the reactive value from the stored flag, which is false when nothing was saved.
      setPurchased(purchasedPrefVal.value);
    }

    /// <summary>
    /// Writes the preference first, then publishes to observers a value built with opt from the
    /// flag and the details future.
    /// </summary>
    protected void setPurchased(bool value) {
      purchasedPrefVal.value = value;
      _everBeenPurchased.value = value.opt(iapPurchaseDetails);
    }
  }
}
