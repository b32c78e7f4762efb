/*
 * Implements the in-app billing interfaces without a real store. Billing support resolves at once
 * to this object, purchase and restore resolve at once with no result, and each IAP gets a state
 * whose price is fixed. States are built on demand by the storage's factory and read through
 * getState. StorePrice and IAPPurchaseDetails are value structs with field-wise equality and
 * hashing.
 */
using System;
using com.beltelor.ObroVia.sweet_pricing;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.tlpiab {
  public class EditorTLPIAB : ITLPIAB, IAPStateProvider, ITLPSupportedIAB {
    private readonly Option<SweetPricingInitialized> sweetPricing;
    /// <summary>
    /// The storage calls this factory to build an IAPStateEditor for an IAP that getState asks
    /// about.
    /// </summary>
    private readonly IAPStateStorage<IAPStateEditor> states = new IAPStateStorage<IAPStateEditor>(
      iap => new IAPStateEditor(iap));

    public global::com.beltelor.ObroVia.Purchases.IAP.Store store { get; }

    public EditorTLPIAB(
      global::com.beltelor.ObroVia.Purchases.IAP.Store store,
      Option<SweetPricingInitialized> sweetPricing
    ) {
      this.sweetPricing = sweetPricing;
      this.store = store;
    }

    /// <summary>
    /// Already resolved, so callers awaiting billing support never see none.
    /// </summary>
    public Future<Option<ITLPSupportedIAB>> billingSupported =>
      Future.successful(F.some((ITLPSupportedIAB) this));

    public IAPState getState(global::com.beltelor.ObroVia.Purchases.IAP iap) => states.getState(iap);

    public void trackStoreView() => sweetPricing.trackStoreView();

    /// <summary>
    /// Resolves at once with no PurchaseResult, and nothing here marks the IAP purchased.
    /// </summary>
    public Future<Option<PurchaseResult>> purchase(global::com.beltelor.ObroVia.Purchases.IAP iap) {
      return Future.successful(F.none<PurchaseResult>());
    }

    public Future<Option<ErrorMsg>> restorePurchases() {
      return Future.successful(Option<ErrorMsg>.None);
    }

    /// <summary>
    /// Keeps purchase status through its preference-backed base but reports a fixed price rather
    /// than querying a store.
    /// </summary>
    private class IAPStateEditor : IAPStatePrefStored {
      public override Future<StorePrice> storePrice { get; }

      public IAPStateEditor(global::com.beltelor.ObroVia.Purchases.IAP iap) : base(iap) {
        // Built once per state and already resolved, so every read yields the same price.
        storePrice = Future.successful(new StorePrice("EDTR", 666, "ECOIN"));
      }

      /// <summary>
      /// Public shortcut to the base overload with true.
      /// </summary>
      public void setPurchased() => setPurchased(true);
    }

    #region Test data
    private const string testPurchaseData = "TEST PURCHASE JSON";
    private const string testPurchaseSignature = "TEST PURCHASE SIGNATURE";
    #endregion
  }

  public struct StorePrice : IEquatable<StorePrice> {
    public readonly string displayPrice;
    public readonly double priceValue;
    public readonly string priceCurrencyCode;

    public StorePrice(string displayPrice, double priceValue, string priceCurrencyCode) {
      this.displayPrice = displayPrice;
      this.priceValue = priceValue;
      this.priceCurrencyCode = priceCurrencyCode;
    }

    public override string ToString() {
      return $"{nameof(StorePrice)}({nameof(displayPrice)}: {displayPrice}, {nameof(priceValue)}: {priceValue}, {nameof(priceCurrencyCode)}: {priceCurrencyCode})";
    }

    /// <summary>
    /// Multiply-by-397-then-xor over the three fields inside unchecked, so overflow wraps. Null
    /// strings hash to 0, which is consistent with Equals treating two nulls as equal.
    /// </summary>
    public override int GetHashCode() {
      unchecked {
        int hashCode = 0;
        hashCode = (hashCode * 397) ^ (displayPrice != null ? displayPrice.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ priceValue.GetHashCode();
        hashCode = (hashCode * 397) ^ (priceCurrencyCode != null ? priceCurrencyCode.GetHashCode() : 0);
        return hashCode;
      }
    }

    /// <summary>
    /// double.Equals makes NaN equal NaN, unlike ==.
    /// </summary>
    public bool Equals(StorePrice other) {
      return string.Equals(displayPrice, other.displayPrice) && priceValue.Equals(other.priceValue) &&
          string.Equals(priceCurrencyCode, other.priceCurrencyCode);
    }

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      return obj is StorePrice && Equals((StorePrice) obj);
    }

    public static bool operator ==(StorePrice left, StorePrice right) {
      return left.Equals(right);
    }

    public static bool operator !=(StorePrice left, StorePrice right) {
      return !left.Equals(right);
    }
  }

  public struct IAPPurchaseDetails {
    public readonly string sku;
    public readonly string token;

    public bool Equals(IAPPurchaseDetails other) {
      return string.Equals(sku, other.sku) && string.Equals(token, other.token);
    }

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      return obj is IAPPurchaseDetails && Equals((IAPPurchaseDetails) obj);
    }

    /// <summary>
    /// Same 397 multiply-xor scheme over sku and token, with nulls hashing to 0.
    /// </summary>
    public override int GetHashCode() {
      return ((sku != null ? sku.GetHashCode() : 0) * 397) ^ (token != null ? token.GetHashCode() : 0);
    }

    public IAPPurchaseDetails(string sku, string token) {
      this.sku = sku;
      this.token = token;
    }

    public override string ToString() => $"{nameof(IAPPurchaseDetails)}[{nameof(sku)}: {sku}, {nameof(token)}: {token}]";
  }
}
