/*
 * Defines value types for analytics event parameters and for a pricing service, a pricing factory,
 * extension helpers that feed store data into that service, and an Android binding that reads a
 * product SKU from a Java object. toSweetPricingProperties turns in-app purchases into
 * deduplicated Properties by asking a Variant which SKU to use, falling back to a group default.
 * The trackStoreView and trackPurchase helpers forward to an optional initialized service and do
 * nothing when it is absent. SweetPricing.create returns a SweetPricingNoOp, which only logs at
 * debug level. Most types are immutable wrappers whose equality compares every field.
 */
using System.Linq;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Logger;

namespace com.beltelor.ObroVia.FacebookCore {
    /// <summary>
    /// Pairs a parameter name with a value that holds one of string, int, double or bool; two
    /// parameters are equal only when both name and value match.
    /// </summary>
    public struct FacebookEventParameter : System.IEquatable<FacebookEventParameter> {
        [JetBrains.Annotations.PublicAPIAttribute]
        public readonly string name;
        [JetBrains.Annotations.PublicAPIAttribute]
        public readonly com.beltelor.TLPLib.Functional.OneOf<string,int,double,bool> value;
        /// <summary>
        /// Each overload picks the value case from the argument's static type; the constructor call
        /// compiles through an implicit conversion of the argument to OneOf.
        /// </summary>
        public static FacebookEventParameter a(string name, string v) {
            return new FacebookEventParameter(name, v);
        }
        public static FacebookEventParameter a(string name, int v) {
            return new FacebookEventParameter(name, v);
        }
        public static FacebookEventParameter a(string name, double v) {
            return new FacebookEventParameter(name, v);
        }
        public static FacebookEventParameter a(string name, bool v) {
            return new FacebookEventParameter(name, v);
        }
        public FacebookEventParameter(string name, com.beltelor.TLPLib.Functional.OneOf<string,int,double,bool> value) {
            this.name = name;
            this.value = value;
        }
        public override string ToString() {
            return "FacebookEventParameter(name: " + name + ", value: " + value + ")";
        }
        public override int GetHashCode() {
            // The leading 0 term cancels out, so the result is nameHash*397 ^ valueHash; a null
            // name counts as 0. Example: nameHash 1 and valueHash 5 give 397 ^ 5 = 392.
            return (0 * 397 * 397 ^ (name == null ? 0 : name.GetHashCode())) * 397 ^ value.GetHashCode();
        }
        public bool Equals(FacebookEventParameter other) {
            return string.Equals(name, other.name) && value.Equals(other.value);
        }
        public override bool Equals(object obj) {
            // A null or boxed value of any other type is never equal; the type test must pass
            // before the unboxing cast.
            if (ReferenceEquals(null, obj)) return false;
            return obj is FacebookEventParameter && Equals((FacebookEventParameter) obj);
        }
        public static bool operator ==(FacebookEventParameter left, FacebookEventParameter right) {
            return left.Equals(right);
        }
        public static bool operator !=(FacebookEventParameter left, FacebookEventParameter right) {
            return !left.Equals(right);
        }
    }
}

namespace com.beltelor.ObroVia.sweet_pricing {
    /// <summary>
    /// One priced product entry: price, currency and SKU. Value equality over all three fields is
    /// what lets Distinct in toSweetPricingProperties collapse duplicates.
    /// </summary>
    public struct Properties : System.IEquatable<Properties> {
        public readonly com.beltelor.TLPLib.Data.Price price;
        public readonly string currency;
        public readonly SPSku sku;

        public Properties(com.beltelor.TLPLib.Data.Price price, string currency, SPSku sku) {
            this.price = price;
            this.currency = currency;
            this.sku = sku;
        }

        /// <summary>
        /// Takes price and SKU from the price point, so only the currency is supplied separately.
        /// </summary>
        public Properties(com.beltelor.ObroVia.Purchases.sweet_pricing.PricePoint pricePoint, string currency) : this(pricePoint.price, currency, pricePoint.productSku) {}

        public bool Equals(Properties other) {
            return price.Equals(other.price) && string.Equals(currency, other.currency) && sku.Equals(other.sku);
        }

        public override bool Equals(object obj) {
            if (ReferenceEquals(null, obj)) return false;
            return obj is Properties && Equals((Properties) obj);
        }

        public override int GetHashCode() {
            unchecked {
                                       // Combines the field hashes with multiplier 397 inside
                                       // unchecked, so the products wrap on overflow instead of
                                       // throwing; a null currency contributes 0.
                                       var hashCode = price.GetHashCode();
                hashCode = (hashCode*397) ^ (currency != null ? currency.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ sku.GetHashCode();
                return hashCode;
            }
        }

        public static bool operator ==(Properties left, Properties right) {
            return left.Equals(right);
        }

        public static bool operator !=(Properties left, Properties right) {
            return !left.Equals(right);
        }

        public override string ToString() {
            // Produces, for example, "Properties[price: P, currency: EUR, SPSku(gold)]"; the SKU
            // appears without a label.
            return string.Format("{0}[", "Properties") +
                string.Format("{0}: {1}, ", "price", price) +
                string.Format("{0}: {1}, ", "currency", currency) +
                string.Format("{0}", sku)
                + "]";
        }
    }

    public static class SweetPricing {
        /// <summary>
        /// Ignores nothing it is given but always builds the no-op implementation, so the log, key
        /// and traits are only stored and logged.
        /// </summary>
        public static ISweetPricing create(
            com.beltelor.TLPLib.Logger.ILog log, AppKey key, System.Collections.Generic.IDictionary<string,string> traits
        ) {
            return new SweetPricingNoOp(log, key, traits);
        }
    }

    public static class ISweetPricingExts {
        /// <summary>
        /// Iterating the Option runs the body at most once, so with no service this is a silent
        /// no-op.
        /// </summary>
        public static void trackStoreView(this com.beltelor.TLPLib.Functional.Option<SweetPricingInitialized> sweetPricing) {
            foreach (var sp in sweetPricing) sp.trackViewStore();
        }

        public static void trackPurchase(
            this com.beltelor.TLPLib.Functional.Option<SweetPricingInitialized> sweetPricing, com.beltelor.TLPLib.Functional.Option<SPSku> sku,
            string inappPurchaseData, string inappSignature
        ) {
            // zip yields a pair only when both the service and the SKU are present; if either is
            // missing, nothing is tracked.
            foreach (var tpl in sweetPricing.zip(sku))
                tpl._1.agent.trackPurchase(tpl._2, inappPurchaseData, inappSignature);
        }

        public static Properties[] toSweetPricingProperties(
            this System.Collections.Generic.IEnumerable<com.beltelor.ObroVia.Purchases.IAP> iaps, com.beltelor.ObroVia.Purchases.IAP.Store store, Variant variant
        ) {
            // Every entry is tagged "EUR", whatever the store or the IAP's own price.
            const string currency = "EUR";
            // collect keeps only IAPs whose sweetPricing option holds a group, maps each to one
            // Properties, then drops equal entries, so two IAPs that resolve to the same price,
            // currency and SKU yield a single element.
            return iaps.collect(iap => iap.sweetPricing.map(spGroup => 
                new Properties(extractPricePoint(store, variant, spGroup, iap), currency)
            )).Distinct().ToArray();
        }

        private static com.beltelor.ObroVia.Purchases.sweet_pricing.PricePoint extractPricePoint(
            com.beltelor.ObroVia.Purchases.IAP.Store store, Variant variant,
            com.beltelor.ObroVia.Purchases.sweet_pricing.SweetPricingGroup spGroup, com.beltelor.ObroVia.Purchases.IAP iap
        ) {
            // Asks the variant which SKU it chose for the group's product and returns the first
            // price point listing that SKU. If none matches, it builds one from the group's
            // default SKU and the IAP's price for the store kind.
            var selectedSku = variant.getProductSku(spGroup.productId);
            foreach (var pricePoint in spGroup.pricePoints.find(pp => pp.productSku == selectedSku)) 
                return pricePoint;
            var defaultSku = spGroup.spDefaultSku;
            var result = new com.beltelor.ObroVia.Purchases.sweet_pricing.PricePoint(defaultSku, iap.price(store.storeKind));
            // An error is logged only when the variant picked a SKU other than the default. When
            // the selected SKU equals the default but has no price point, the fallback happens
            // silently.
            if (selectedSku != defaultSku) {
                com.beltelor.TLPLib.Logger.Log.d.error(string.Format("{0} selected unknown {1} '{2}' for {3}", "SweetPricing", "SPSku", selectedSku, iap));
            }
            return result;
        }
    }

    /// <summary>
    /// Implements the pricing service by logging each call at debug level and performing no other
    /// work.
    /// </summary>
    public class SweetPricingNoOp : ISweetPricing {
        readonly com.beltelor.TLPLib.Logger.ILog log;

        public AppKey key { get; }
        public System.Collections.Generic.IDictionary<string,string> traits { get; }

        public SweetPricingNoOp(
            com.beltelor.TLPLib.Logger.ILog log, AppKey key,
            System.Collections.Generic.IDictionary<string,string> traits
        ) {
            this.log = log;
            this.key = key;
            this.traits = traits;
        }

        public com.beltelor.TLPLib.Concurrent.Future<Variant> fetch(StoreId id) {
            // The isDebug check keeps the interpolated message from being built when debug logging
            // is off.
            if (log.isDebug()) log.debug($"#{nameof(fetch)}({id})");
            // Returns a future that is never completed, so anything waiting on fetch never
            // receives a Variant.
            return com.beltelor.TLPLib.Concurrent.Future<Variant>.unfulfilled;
        }
        public void trackViewStore(Variant variant, System.Collections.Generic.IEnumerable<Properties> productsList) {
            // productsList is enumerated by mkStringEnum only when debug logging is enabled;
            // otherwise it is never touched.
            if (log.isDebug()) log.debug($"#{nameof(trackViewStore)}({variant}, {productsList.mkStringEnum()})");
        }
        public void trackPurchase(SPSku sku, string inappPurchaseData, string inappSignature) {
            if (log.isDebug()) log.debug($"#{nameof(trackPurchase)}({sku}, {inappPurchaseData}, {inappSignature})");
        }
    }

    /// <summary>
    /// Wraps a string key with ordinal value equality; a null key hashes to 0 and equals another
    /// null key.
    /// </summary>
    public struct AppKey : System.IEquatable<AppKey> {
        public readonly string key;

        public AppKey(string key) {
            this.key = key;
        }

        public bool Equals(AppKey other) {
            return string.Equals(key, other.key);
        }

        public override bool Equals(object obj) {
            if (ReferenceEquals(null, obj)) return false;
            return obj is AppKey && Equals((AppKey) obj);
        }

        public override int GetHashCode() {
            return key?.GetHashCode() ?? 0;
        }

        public static bool operator ==(AppKey left, AppKey right) {
            return left.Equals(right);
        }

        public static bool operator !=(AppKey left, AppKey right) {
            return !left.Equals(right);
        }

        public override string ToString() {
            return $"{nameof(AppKey)}({key})";
        }
    }

    /// <summary>
    /// Wraps an integer id; the hash code is the id itself, so equal ids always hash equally.
    /// </summary>
    public struct StoreId : System.IEquatable<StoreId> {
        public readonly int id;

        public StoreId(int id) {
            this.id = id;
        }

        public bool Equals(StoreId other) {
            return id == other.id;
        }

        public override bool Equals(object obj) {
            if (ReferenceEquals(null, obj)) return false;
            return obj is StoreId && Equals((StoreId) obj);
        }

        public override int GetHashCode() {
            return id;
        }

        public static bool operator ==(StoreId left, StoreId right) {
            return left.Equals(right);
        }

        public static bool operator !=(StoreId left, StoreId right) {
            return !left.Equals(right);
        }

        public override string ToString() {
            return $"{nameof(StoreId)}({id})";
        }
    }

    /// <summary>
    /// Integer product identifier with the same equality and hash rules as StoreId; its raw id is
    /// what the Android binding passes to Java.
    /// </summary>
    public struct ProductId : System.IEquatable<ProductId> {
        public readonly int id;

        public ProductId(int id) {
            this.id = id;
        }

        public bool Equals(ProductId other) {
            return id == other.id;
        }

        public override bool Equals(object obj) {
            if (ReferenceEquals(null, obj)) return false;
            return obj is ProductId && Equals((ProductId) obj);
        }

        public override int GetHashCode() {
            return id;
        }

        public static bool operator ==(ProductId left, ProductId right) {
            return left.Equals(right);
        }

        public static bool operator !=(ProductId left, ProductId right) {
            return !left.Equals(right);
        }

        public override string ToString() {
            return $"{nameof(ProductId)}({id})";
        }
    }

    /// <summary>
    /// String SKU compared ordinally; extractPricePoint relies on == here to match a variant's
    /// choice against price points and the default.
    /// </summary>
    public struct SPSku : System.IEquatable<SPSku> {
        public readonly string sku;

        public SPSku(string sku) {
            this.sku = sku;
        }

        public bool Equals(SPSku other) {
            return string.Equals(sku, other.sku);
        }

        public override bool Equals(object obj) {
            if (ReferenceEquals(null, obj)) return false;
            return obj is SPSku && Equals((SPSku) obj);
        }

        public override int GetHashCode() {
            return sku?.GetHashCode() ?? 0;
        }

        public static bool operator ==(SPSku left, SPSku right) {
            return left.Equals(right);
        }

        public static bool operator !=(SPSku left, SPSku right) {
            return !left.Equals(right);
        }

        public override string ToString() {
            return $"{nameof(SPSku)}({sku})";
        }
    }
}

namespace com.beltelor.ObroVia.sweet_pricing.bindings.com.sweetpricing.dynamicpricing {
    /// <summary>
    /// Exposes the Java variant object through the Variant interface, delegating lookups to the
    /// wrapped AndroidJavaObject.
    /// </summary>
    public class Variant : global::com.beltelor.TLPLib.Android.Bindings.Binding, global::com.beltelor.ObroVia.sweet_pricing.Variant {
        private readonly global::com.beltelor.TLPLib.Logger.ILog log;

        public Variant(global::com.beltelor.TLPLib.Logger.ILog log, UnityEngine.AndroidJavaObject java) : base(java) {
            this.log = log;
        }

        public global::com.beltelor.ObroVia.sweet_pricing.SPSku getProductSku(global::com.beltelor.ObroVia.sweet_pricing.ProductId id) {
            if (log.isDebug()) log.debug($"#{nameof(getProductSku)}({id})");
            // Calls the Java method with the raw int id and a string literal as a second argument,
            // then wraps whatever string comes back in an SPSku without checking it.
            var result = new global::com.beltelor.ObroVia.sweet_pricing.SPSku(java.Call<string>("getProductSku", id.id, "this_should_never_be_returned"));
            if (log.isDebug()) log.debug($"#{nameof(getProductSku)}({id}) = {result}");
            return result;
        }
    }
}
