// Stand-in for OpenIAB (OnePF's in-app billing for Unity): the store. Billing is supported, but
// nothing is bought: a purchase is cancelled by the user, unless a test pays for it with
// setPurchase. The products it lists (and their prices) are the ones the host or a test gives it
// with setProduct. Answers come at once through OpenIABEventManager's events.
using System;
using System.Collections.Generic;

namespace OnePF {
  public static class OpenIAB {
    static bool debugLogging;
    static string debugTag;
    static Options options;
    /// <summary>SKUs a test has paid for; the next purchase of each succeeds.</summary>
    static readonly HashSet<string> paid = new HashSet<string>();
    /// <summary>Purchases made and not consumed yet.</summary>
    static readonly List<Purchase> owned = new List<Purchase>();
    /// <summary>The products the store lists, with their prices, as its console has them.</summary>
    static readonly List<SkuDetails> listed = new List<SkuDetails>();

    /// <summary>Test hook: the user pays for the next purchase of sku.</summary>
    public static void setPurchase(string sku) { paid.Add(sku); }

    /// <summary>Host and test hook: the store lists sku at the price in cents, in euros.</summary>
    public static void setProduct(string sku, int priceCents) {
      listed.RemoveAll(d => d.Sku == sku);
      listed.Add(new SkuDetails(sku, priceCents));
    }

    public static void enableDebugLogging(bool enabled, string tag) {
      debugLogging = enabled;
      debugTag = tag;
    }

    public static void init(Options options) {
      OpenIAB.options = options;
      OpenIABEventManager.billingSupported();
    }

    public static void queryInventory(string[] skus) {
      OpenIABEventManager.queryInventorySucceeded(
        new Inventory(owned.FindAll(p => Array.IndexOf(skus, p.Sku) >= 0), listed.FindAll(d => Array.IndexOf(skus, d.Sku) >= 0))
      );
    }

    public static void purchaseProduct(string sku, string developerPayload) { purchase(sku); }
    public static void purchaseSubscription(string sku, string developerPayload) { purchase(sku); }

    static void purchase(string sku) {
      if (owned.Exists(p => p.Sku == sku))
        OpenIABEventManager.purchaseFailed(7, "Item already owned");
      else if (paid.Remove(sku)) {
        var purchase = new Purchase(sku, Guid.NewGuid().ToString());
        owned.Add(purchase);
        OpenIABEventManager.purchaseSucceeded(purchase);
      }
      else OpenIABEventManager.purchaseFailed(-1005, "User canceled");
    }

    public static void consumeProduct(Purchase purchase) {
      if (owned.Remove(purchase)) OpenIABEventManager.consumePurchaseSucceeded(purchase);
      else OpenIABEventManager.consumePurchaseFailed("Item not owned: " + purchase.Sku);
    }

    public static void restoreTransactions() {
      foreach (var purchase in owned.ToArray())
        OpenIABEventManager.transactionRestored(purchase.Sku);
      OpenIABEventManager.restoreSucceeded();
    }
  }
}
