// Stand-in for OpenIAB (OnePF's in-app billing for Unity): a purchase, the store's product
// details and the inventory of both.
using System.Collections.Generic;

namespace OnePF {
  public class Purchase {
    /// <summary>0 is purchased.</summary>
    public int PurchaseState { get; }
    public string Sku { get; }
    public string Token { get; }
    public string OriginalJson { get; }
    public string Signature { get; }

    internal Purchase(string sku, string token) {
      Sku = sku;
      Token = token;
      PurchaseState = 0;
      OriginalJson = "{\"productId\":\"" + sku + "\",\"purchaseToken\":\"" + token + "\",\"purchaseState\":0}";
      // Nothing signs the purchases of this store.
      Signature = "";
    }
  }

  public class SkuDetails {
    public string Sku { get; }
    public string Price { get; }
    public string PriceValue { get; }
    public string CurrencyCode { get; }

    internal SkuDetails(string sku, int priceCents) {
      Sku = sku;
      PriceValue = (priceCents / 100m).ToString(System.Globalization.CultureInfo.InvariantCulture);
      Price = "€" + PriceValue;
      CurrencyCode = "EUR";
    }
  }

  public class Inventory {
    readonly List<Purchase> purchases;
    readonly List<SkuDetails> skus;

    internal Inventory(List<Purchase> purchases, List<SkuDetails> skus) {
      this.purchases = purchases;
      this.skus = skus;
    }

    public List<Purchase> GetAllPurchases() => purchases;
    public List<SkuDetails> GetAllAvailableSkus() => skus;
    public Purchase GetPurchase(string sku) => purchases.Find(p => p.Sku == sku);
  }
}
