// Stand-in for OpenIAB (OnePF's in-app billing for Unity): the component that hands the store's
// answers to the game as static events.
using System;

namespace OnePF {
  /// <summary>
  /// Events fire at once inside the store call, not later from native messages as in OpenIAB;
  /// billingNotSupportedEvent, queryInventoryFailedEvent and restoreFailedEvent never fire here.
  /// </summary>
  public class OpenIABEventManager : UnityEngine.MonoBehaviour {
    public static event Action billingSupportedEvent;
    public static event Action<string> billingNotSupportedEvent;
    public static event Action<Inventory> queryInventorySucceededEvent;
    public static event Action<string> queryInventoryFailedEvent;
    public static event Action<Purchase> purchaseSucceededEvent;
    public static event Action<int, string> purchaseFailedEvent;
    public static event Action<Purchase> consumePurchaseSucceededEvent;
    public static event Action<string> consumePurchaseFailedEvent;
    public static event Action<string> transactionRestoredEvent;
    public static event Action restoreSucceededEvent;
    public static event Action<string> restoreFailedEvent;

    internal static void billingSupported() => billingSupportedEvent?.Invoke();
    internal static void queryInventorySucceeded(Inventory inventory) =>
      queryInventorySucceededEvent?.Invoke(inventory);
    internal static void purchaseSucceeded(Purchase purchase) => purchaseSucceededEvent?.Invoke(purchase);
    internal static void purchaseFailed(int errorCode, string error) =>
      purchaseFailedEvent?.Invoke(errorCode, error);
    internal static void consumePurchaseSucceeded(Purchase purchase) =>
      consumePurchaseSucceededEvent?.Invoke(purchase);
    internal static void consumePurchaseFailed(string error) => consumePurchaseFailedEvent?.Invoke(error);
    internal static void transactionRestored(string sku) => transactionRestoredEvent?.Invoke(sku);
    internal static void restoreSucceeded() => restoreSucceededEvent?.Invoke();
  }
}
