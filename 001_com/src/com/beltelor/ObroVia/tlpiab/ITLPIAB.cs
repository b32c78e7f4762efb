using com.beltelor.ObroVia.Purchases;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace com.beltelor.ObroVia.tlpiab {
  /// <summary>The in-app billing of a store, before it is known whether billing works.</summary>
  public interface ITLPIAB {
    /// <summary>Completes with None when the store does not support billing on this device.</summary>
    Future<Option<ITLPSupportedIAB>> billingSupported { get; }
  }

  /// <summary>In-app billing of a store that supports it.</summary>
  public interface ITLPSupportedIAB : IAPStateProvider {
    IAP.Store store { get; }
    void trackStoreView();
    /// <summary>None when nothing was bought.</summary>
    Future<Option<PurchaseResult>> purchase(IAP iap);
    /// <summary>None when restoring went without error.</summary>
    Future<Option<ErrorMsg>> restorePurchases();
  }

  /// <summary>Gives the purchase state of each IAP.</summary>
  public interface IAPStateProvider {
    IAPState getState(IAP iap);
  }

  public interface IAPState {
    /// <summary>Some while the IAP is bought; the future gives the purchase's details.</summary>
    IRxVal<Option<Future<IAPPurchaseDetails>>> isPurchased { get; }
    Future<StorePrice> storePrice { get; }
  }

  /// <summary>A bought item; consuming it lets a consumable be bought again.</summary>
  public interface PurchaseResult {
    /// <summary>None when it was consumed without error.</summary>
    Future<Option<ErrorMsg>> consume();
  }
}
