/*
 * Models one in-app purchase item that is edited in the Unity inspector. Each item has a default
 * listing, a base price in euro cents with optional per-store overrides, an Android SKU and an
 * optional sweet-pricing group. onValidate normalises the SKU while it is being edited, and
 * validate(store) gathers error messages about the SKU, the listing and Amazon's minimum price.
 * Every store SKU starts from the Android SKU through getBaseSku. skuForSession lets a
 * sweet-pricing variant rewrite that SKU, and allSkusForStore lists every SKU and price a store
 * has to know.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using AdvancedInspector;
using com.beltelor.ObroVia.Purchases.sweet_pricing;
using com.beltelor.ObroVia.sweet_pricing;
using com.beltelor.TLPLib.Components.Validation;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Data.typeclasses;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.unity_serialization;
using com.beltelor.TLPLib.validations;
using GenerationAttributes;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Purchases {
  [AdvancedInspector]
  [Serializable]
  public abstract class IAP {
    public const string CURRENCY_CODE = "EUR";

    /// <summary>
    /// onValidate cuts the SKU to this many characters, and the inspector help checks the same
    /// limit.
    /// </summary>
    const int MAX_LENGTH_ANDROID_SKU = 141;

    const string PRICE = "Price";

    [HideInInspector]
    public static readonly Regex androidSkuValidationRegex =
      new Regex("[^a-z0-9_\\.]");

    public enum Type : byte {
              Consumable,
              Permanent,
              Subscription,

              /// <summary>
              /// Shares Permanent's underlying value, so the two names compare equal and Type_.str
              /// prints "permanent" for either.
              /// </summary>
              NonConsumable = Permanent
            }

    #region Form
    [SerializeField, FormerlySerializedAs("defaultLanguageListing")]
    IAPListing _defaultLanguageListing;

    [Group(PRICE), Expandable(AlwaysExpanded = true)]
    [SerializeField, RangeValue(50, 35000)]
    int priceEuroCents = 50;

    /// <summary>
    /// Compared in cents by validatePrice, so 69 stands for 0.69 €.
    /// </summary>
    const int AMAZON_PRICE_MINIMUM = 69;
    const string AMAZON_PRICE_MINIMUM_STR = "0.69€";
    [Group(PRICE), Expandable(AlwaysExpanded = true),
     SerializeField, Help(HelpType.Info,
        "Amazon min price is " + AMAZON_PRICE_MINIMUM_STR + " cents.")]
    StorePriceDictionary overridePriceOnStore = new StorePriceDictionary();
    [Serializable]
    class StorePriceDictionary : UDictionary<StoreKind, int> {}

    [SerializeField, UniqueValue("IAP SKU"), Help("androidSkuHelp")]
    string androidSku;
    /// <summary>
    /// Shows the length and format help from strHelp first. Only when that help reports nothing
    /// does it show the Google Play warning instead.
    /// </summary>
    HelpItem androidSkuHelp =>
      FieldValidations.strHelp(() => androidSku, MAX_LENGTH_ANDROID_SKU, true).mapVal(help => 
        help.Type == HelpType.None
          ? new HelpItem(
              HelpType.Warning,
              "Take care when changing this value, this is tied to Google Play " +
              "purchases!")
          : help);

    [SerializeField] SweetPricingGroupOption _sweetPricing;
    [SerializeField] bool _onPurchaseDisablesAds = true;
    #endregion

    public abstract Type type { get; }

    protected IAP() { }

    protected IAP(
      IAPListing defaultLanguageListing, Price price, string androidSku,
      Option<SweetPricingGroup> sweetPricing
    ) {
      _defaultLanguageListing = defaultLanguageListing;
      // Only the cents become the base price, and the store overrides keep their empty initial
      // dictionary.
      priceEuroCents = price.cents;
      this.androidSku = androidSku;
      _sweetPricing = new SweetPricingGroupOption(sweetPricing);
    }

    public IAPListing defaultLanguageListing => _defaultLanguageListing;
    /// <summary>
    /// With a base of 99 and an Amazon override of 149, Amazon gets 149 and GooglePlay gets 99.
    /// </summary>
    public Price price(StoreKind store) => new Price(
      overridePriceOnStore.get(store).getOrElse(priceEuroCents));

    public Option<SweetPricingGroup> sweetPricing => _sweetPricing;

    public string uniqueId => androidSku;

    public interface Store {
      StoreKind storeKind { get; }
      Option<string> publicKey { get; }
    }

    public class AppleStore : Store {
      public static readonly Store instance = new AppleStore();
      AppleStore() { }
      public StoreKind storeKind => StoreKind.AppleStore;
      public Option<string> publicKey => F.none<string>();
    }

    public class AmazonStore : Store {
      public static readonly Store instance = new AmazonStore();
      AmazonStore() { }
      public StoreKind storeKind => StoreKind.Amazon;
      public Option<string> publicKey => F.none<string>();
    }

    [Equality]
    public class GooglePlayStore : Store {
      /// <summary>
      /// Returned as publicKey, which is the only difference from the key-less Apple and Amazon
      /// stores.
      /// </summary>
      public readonly string key;
      public GooglePlayStore(string key) { this.key = key; }
      public override string ToString() => $"GooglePlayStore(key: {key})";
      public StoreKind storeKind => StoreKind.GooglePlay;
      public Option<string> publicKey => key.some();
    }

    [Equality]
    public class CafeBazaarStore : Store {
      public readonly string key;
      public CafeBazaarStore(string key) { this.key = key; }
      public override string ToString() => $"CafeBazaarStore(key: {key})";
      public StoreKind storeKind => StoreKind.CafeBazaar;
      public Option<string> publicKey => key.some();
    }

    public enum StoreKind : byte {
      AppleStore, GooglePlay, Amazon, CafeBazaar
    }

    #region Inspector validations
    public virtual void onValidate() {
      _defaultLanguageListing?.OnValidate();
      // Replacing null with an empty string lets the trim and regex steps below run on a fresh
      // instance.
      if (androidSku == null) androidSku = "";
      androidSku = androidSkuValidationRegex.Replace(
        androidSku.trimTo(MAX_LENGTH_ANDROID_SKU, trimRight: false).ToLower(),
        "_"
      );
    }

    /// <summary>
    /// Checks only Amazon, and it uses the effective price including any override, so an override
    /// of 50 fails even if the base is 99.
    /// </summary>
    Option<string> validatePrice(Store store) =>
      (store.storeKind == StoreKind.Amazon
      && price(store.storeKind).cents < AMAZON_PRICE_MINIMUM)
        ? $"Price on Amazon cannot be lower than {AMAZON_PRICE_MINIMUM_STR}".some()
        : F.none<string>();

    /// <summary>
    /// Each source yields zero or more messages, and flattening them gives one sequence that is
    /// empty when the item is valid. A whitespace-only SKU counts as empty because it is trimmed
    /// first.
    /// </summary>
    public IEnumerable<string> validate(Store store) =>
      new IEnumerable<string>[] {
          (androidSku.Trim().isEmpty().opt($"{nameof(androidSku)} cannot be empty")).asEnum(),
          defaultLanguageListing.validate.Select(s => $"{nameof(defaultLanguageListing)}: {s}"),
          validatePrice(store).asEnum()
      }.flatten();
    #endregion

    /// <summary>
    /// With bundle "com.x.game" and SKU "gold", Apple and Amazon get "com.x.game.gold", while
    /// Google Play and CafeBazaar get "gold".
    /// </summary>
    static string getBaseSku(Store store, string sku, string bundleIdentifier) =>
      StoreMatcher.match(
        store: store,
        amazon: a => $"{bundleIdentifier}.{sku}",
        apple: a => $"{bundleIdentifier}.{sku}",
        cafeBazaar: a => sku,
        googlePlay: a => sku
      );

    public StoreAndSPSkus skuForSession(
      Store store, Option<Variant> variantOpt
    ) {
      var baseSku = getBaseSku(store, androidSku, Application.identifier);
      // A product SKU is picked only when both a sweet-pricing group and a variant are present. In
      // that case the variant looks up the group's productId and the group rewrites the base SKU.
      // Otherwise the result is the base SKU with no SPSku.
      var result = sweetPricing.zip(variantOpt).fold(
        () => new StoreAndSPSkus(Option<SPSku>.None, baseSku),
        t => {
          var sku = t._2.getProductSku(t._1.productId);
          var resultSku = t._1.transformSku(baseSku, sku);
          return new StoreAndSPSkus(sku.some(), resultSku);
        });

      // The isDebug check skips building the message when debug logging is off.
      if (Log.d.isDebug()) Log.d.debug(
        $"{nameof(IAP)}#{nameof(skuForSession)}({this}) " +
        $"= {result}, spGroup = {sweetPricing}"
      );

      return result;
    }

    public IEnumerable<SkuAndPrice> allSkusForStore(
      Store store, string bundleIdentifier, bool sweetPricingEnabled
    ) {
      var baseSku = getBaseSku(store, androidSku, bundleIdentifier);
      var baseSap = new SkuAndPrice(baseSku, price(store.storeKind));

      // The option yields at most once. When sweet pricing is enabled and a group is set, the
      // group's own SKU list, built from the base SKU and price, replaces the single base entry.
      foreach (var spg in sweetPricing.filter(sweetPricingEnabled))
        return spg.allSkus(baseSap);

      return baseSap.Yield();
    }

    /// <summary>
    /// Uses the running app's identifier, which is the same one skuForSession uses.
    /// </summary>
    public IEnumerable<SkuAndPrice> allSkusForStore(
      Store store, bool sweetPricingEnabled
    ) => allSkusForStore(store, Application.identifier, sweetPricingEnabled);

    public bool onPurchaseDisablesAds => _onPurchaseDisablesAds;

    public static class Type_ {
      /// <summary>
      /// Maps each case to its lowercase name. A byte value outside the enum throws instead of
      /// printing.
      /// </summary>
      public static readonly Str<IAP.Type> str = new Str.LambdaStr<IAP.Type>(t => {
        switch (t) {
          case IAP.Type.Consumable: return "consumable";
          case IAP.Type.Permanent: return "permanent";
          case IAP.Type.Subscription: return "subscription";
          default: throw new ArgumentOutOfRangeException(nameof(t), t, null);
        }
      });
    }
  }
}
