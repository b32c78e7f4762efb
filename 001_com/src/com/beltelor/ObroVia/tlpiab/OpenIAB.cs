using System;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using OnePF;

namespace com.beltelor.ObroVia.tlpiab {
  /// <summary>
  /// OpenIAB as the in-app billing code calls it: the plugin's calls, and restoring transactions
  /// with its answer (which the plugin gives through OpenIABEventManager's events) as a future.
  /// </summary>
  static class OpenIAB {
    public static void enableDebugLogging(bool enabled, string tag) =>
      OnePF.OpenIAB.enableDebugLogging(enabled, tag);

    public static void init(Options options) => OnePF.OpenIAB.init(options);

    public static void queryInventory(string[] skus) => OnePF.OpenIAB.queryInventory(skus);

    public static void purchaseProduct(string sku, string developerPayload) =>
      OnePF.OpenIAB.purchaseProduct(sku, developerPayload);

    public static void purchaseSubscription(string sku, string developerPayload) =>
      OnePF.OpenIAB.purchaseSubscription(sku, developerPayload);

    public static void consumeProduct(Purchase purchase) => OnePF.OpenIAB.consumeProduct(purchase);

    /// <summary>
    /// Restores the transactions; each restored SKU comes through transactionRestoredEvent. The
    /// future completes with None when the restore finishes, or with the plugin's error.
    /// </summary>
    public static Future<Option<ErrorMsg>> restoreTransactions() {
      var future = Future.async<Option<ErrorMsg>>(out var promise);
      Action onSuccess = null;
      Action<string> onFail = null;
      void unsubscribe() {
        OpenIABEventManager.restoreSucceededEvent -= onSuccess;
        OpenIABEventManager.restoreFailedEvent -= onFail;
      }
      onSuccess = () => {
        unsubscribe();
        promise.complete(F.none<ErrorMsg>());
      };
      onFail = error => {
        unsubscribe();
        promise.complete(F.some(new ErrorMsg(error)));
      };
      // Attached before the call, as the plugin may answer at once.
      OpenIABEventManager.restoreSucceededEvent += onSuccess;
      OpenIABEventManager.restoreFailedEvent += onFail;
      OnePF.OpenIAB.restoreTransactions();
      return future;
    }
  }
}
