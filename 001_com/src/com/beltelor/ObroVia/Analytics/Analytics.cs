/*
 * Defines immutable analytics event values, each holding the fields its constructor receives and
 * turning them into payloads for one or more backends (Facebook, GA, Firebase, Flurry, Crunchy).
 * Each payload property or method builds a new object on every call, so repeated reads never share
 * mutable results. Enums and options are turned into text through Str.s with the matching string
 * instances. Every event class compares by field values: GetHashCode, Equals and the operators use
 * the same fields, so equal events hash alike.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.ObroVia.FacebookCore;
using static com.beltelor.ObroVia.Purchases.IAP;
using com.beltelor.TLPLib.Data.typeclasses;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using static com.beltelor.TLPLib.Functional.F;
using Type = com.beltelor.ObroVia.Purchases.IAP.Type;

namespace com.beltelor.ObroVia.Analytics {
  public class AE_FacebookPurchase : IFacebookEvent, IAnalyticsEvent, IEquatable<AE_FacebookPurchase> {
    private readonly double price;
    private readonly string priceCurrencyCode;
    private readonly string sku;
    private readonly Type type;

    /// <summary>
    /// Price and currency go into the purchase data itself. Sku and the item type, written through
    /// Type_.str, are passed as extra parameters.
    /// </summary>
    public IFacebookData facebookData =>
      new FacebookPurchaseData(
        price, priceCurrencyCode, ImmutableArray.Create(
          FacebookEventParameter.a("sku", sku),
          FacebookEventParameter.a("type", Str.s(type, Type_.str))
        )
      );

    public AE_FacebookPurchase(
      double price, string currency, string itemSku, Type itemType
    ) {
      this.price = price;
      this.priceCurrencyCode = currency;
      this.sku = itemSku;
      this.type = itemType;
    }

    public override string ToString() =>
      $"AE_FacebookPurchase(price: {price}, priceCurrencyCode: {priceCurrencyCode}, " +
      $"sku: {sku}, type: {type})";

    /// <summary>
    /// Each field is folded in as hash * 397 XOR fieldHash. The first step gives 0 * 397 ^ h(price)
    /// = h(price). unchecked lets the multiply wrap on overflow instead of throwing. A null string
    /// adds 0, which matches string.Equals treating two nulls as equal.
    /// </summary>
    public override int GetHashCode() {
      unchecked {
        var hashCode = 0;
        hashCode = (hashCode * 397) ^ price.GetHashCode();
        hashCode = (hashCode * 397) ^ (priceCurrencyCode != null ? priceCurrencyCode.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (sku != null ? sku.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (int) type;
        return hashCode;
      }
    }

    public bool Equals(AE_FacebookPurchase other) {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      // price uses double.Equals rather than ==, so NaN equals NaN here, the same as how its hash
      // treats it.
      return price.Equals(other.price) && string.Equals(priceCurrencyCode, other.priceCurrencyCode) && string.Equals(sku, other.sku) && type == other.type;
    }

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      // The type check comes before the cast, so any other type returns false instead of throwing
      // InvalidCastException.
      return obj is AE_FacebookPurchase && Equals((AE_FacebookPurchase) obj);
    }

    /// <summary>
    /// The two-argument Equals here is the static object.Equals. It returns true for the same
    /// reference and false when exactly one side is null, and otherwise calls the virtual
    /// Equals(object) above.
    /// </summary>
    public static bool operator ==(AE_FacebookPurchase left, AE_FacebookPurchase right) => Equals(left, right);
    public static bool operator !=(AE_FacebookPurchase left, AE_FacebookPurchase right) => !Equals(left, right);
  }

  public static class AE_LORVARELAds_Rewarded_Kind_ {
    /// <summary>
    /// Maps each rewarded kind to a fixed label. Any value without a case throws
    /// ArgumentOutOfRangeException, so a new enum member needs its own case here.
    /// </summary>
    public static string asStr(this AE_LORVARELAds_Rewarded_Kind kind) {
      switch (kind) {
        case AE_LORVARELAds_Rewarded_Kind.ButtonRendered: return "btn-render";
        case AE_LORVARELAds_Rewarded_Kind.ButtonClicked:  return "btn-click";
        case AE_LORVARELAds_Rewarded_Kind.FullView:       return "full-view";
        case AE_LORVARELAds_Rewarded_Kind.PartialView:    return "partial-view";
        default: throw new ArgumentOutOfRangeException(nameof(kind), kind, null);
      }
    }
  }

  /// <summary>
  /// Records an attempt to show an ad in a given format on a screen. filledWith is None when no
  /// network filled the request. It is Some with the network and its outcome when one did.
  /// </summary>
  public class AE_LORVARELAds_TryShowAd :
    IConvertableToGAEvent, INamedAnalyticsEvent, IFirebaseEvent, IFlurryEvent, ICrunchyEvent,
    IEquatable<AE_LORVARELAds_TryShowAd>
  {
    public string eventName => "tlpads_try_show_ad";
    public readonly AdFormat format;
    public readonly string analyticsScreenName;
    public readonly Option<FilledWith> filledWith;

    /// <summary>
    /// The third argument is "no-fill" without a fill. With a fill it is the network name, an
    /// underscore and resultStr, e.g. name + "_success" when the result is None.
    /// </summary>
    public GAEvent toGA() =>
      new GAEvent(
        eventName,
        Str.s(format, AdFormat_.str),
        filledWith.fold(
          "no-fill",
          _ => $"{AdNetwork_.name(_.network)}_{_.resultStr}"
        )
      );

    /// <summary>
    /// format is always present. The network and result entries are passed through addOptAnd from
    /// the optional fill. The screen name is left out here, unlike in the Flurry and Crunchy
    /// payloads.
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
      .addAnd("format", Str.s(format, AdFormat_.str).firebaseParam())
      .addOptAnd(
        "filled_with", filledWith.map(_ => AdNetwork_.name(_.network).firebaseParam())
      )
      .addOptAnd("ad_show_result", filledWith.map(_ => _.resultStr.firebaseParam()));

    /// <summary>
    /// Same shape as the Firebase parameters, but with plain string values and an added screen
    /// entry.
    /// </summary>
    public IDictionary<string, string> flurryParams() =>
      FlurryEvent.createEmptyParams()
      .addAnd("format", Str.s(format, AdFormat_.str))
      .addAnd("screen", analyticsScreenName)
      .addOptAnd("filled_with", filledWith.map(_ => AdNetwork_.name(_.network)))
      .addOptAnd("ad_show_result", filledWith.map(_ => _.resultStr));

    /// <summary>
    /// Pairs the network that filled the request with its show result, where a None result stands
    /// for success.
    /// </summary>
    public struct FilledWith {
      public readonly AdNetwork network;
      public readonly Option<AdShowFailure> result;

      public FilledWith(AdNetwork network, Option<AdShowFailure> result) {
        this.network = network;
        this.result = result;
      }

      /// <summary>
      /// None becomes "success", FailCheck becomes "failCheck" and FailException becomes
      /// "failException". Any other failure value throws ArgumentOutOfRangeException.
      /// </summary>
      public static readonly Str<Option<AdShowFailure>> str =
        new Str.LambdaStr<Option<AdShowFailure>>(v => 
          v.fold(
            "success",
            err => {
              switch (err) {
                case AdShowFailure.FailCheck:     return "failCheck";
                case AdShowFailure.FailException: return "failException";
                default: throw new ArgumentOutOfRangeException(nameof(err), err, null);
              }
            }
          )
        );
      public string resultStr => Str.s(result, str);
    }

    /// <summary>
    /// ad-network is always written, using networkOptStr on the optional network so a no-fill still
    /// gets a value. The kind entry depends on the format being Rewarded and always uses the
    /// ButtonClicked label "btn-click".
    /// </summary>
    public CrunchyData crunchy =>
      new CrunchyData(
        Str.s(format, AdFormat_.str),
        new Dictionary<string, string> {
          { "ad-network", Str.s(filledWith.map(_ => _.network), CrunchyHelpers.networkOptStr) },
          { "screen", analyticsScreenName }
        }.addOptAnd(
          "ad-show-event", filledWith.map(_ => _.resultStr)
        ).addOptAnd(
          "kind", (format == AdFormat.Rewarded).opt(AE_LORVARELAds_Rewarded_Kind.ButtonClicked.asStr())
        )
      );

    public AE_LORVARELAds_TryShowAd(
      AdFormat format, string analyticsScreenName, Option<FilledWith> filledWith
    ) {
      this.format = format;
      this.analyticsScreenName = analyticsScreenName;
      this.filledWith = filledWith;
    }

    public override string ToString() =>
      $"AE_LORVARELAds_TryShowAd(format: {format}, analyticsScreenName: {analyticsScreenName}, " +
      $"filledWith: {filledWith})";

    /// <summary>
    /// filledWith adds its hash as a whole, so the hash relies on the Option and FilledWith value
    /// hashes matching their Equals.
    /// </summary>
    public override int GetHashCode() {
      unchecked {
        var hashCode = 0;
        hashCode = (hashCode * 397) ^ (int) format;
        hashCode = (hashCode * 397) ^ (analyticsScreenName != null ? analyticsScreenName.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ filledWith.GetHashCode();
        return hashCode;
      }
    }

    public bool Equals(AE_LORVARELAds_TryShowAd other) {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      return
        format == other.format &&
        string.Equals(analyticsScreenName, other.analyticsScreenName) &&
        filledWith.Equals(other.filledWith);
    }

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      return obj is AE_LORVARELAds_TryShowAd && Equals((AE_LORVARELAds_TryShowAd) obj);
    }

    public static bool operator ==(AE_LORVARELAds_TryShowAd left, AE_LORVARELAds_TryShowAd right) { return Equals(left, right); }
    public static bool operator !=(AE_LORVARELAds_TryShowAd left, AE_LORVARELAds_TryShowAd right) { return !Equals(left, right); }
  }

  /// <summary>
  /// Records that an ad was viewed, with the network, format, screen and a count-like number. It is
  /// sent only as a Facebook event.
  /// </summary>
  public class AE_LORVARELAds_AdView : IFacebookEvent, IAnalyticsEvent, IEquatable<AE_LORVARELAds_AdView> {
    private readonly AdNetwork network;
    private readonly AdFormat format;
    private readonly string analyticsScreenName;
    private readonly int number;

    public AE_LORVARELAds_AdView(AdNetwork network, AdFormat format, string analyticsScreenName, int number) {
      this.network = network;
      this.format = format;
      this.analyticsScreenName = analyticsScreenName;
      this.number = number;
    }

    public override string ToString() =>
      $"AE_LORVARELAds_AdView(network: {network}, format: {format}, analyticsScreenName: {analyticsScreenName}, number: {number})";

    public override int GetHashCode() {
      unchecked {
        var hashCode = 0;
        hashCode = (hashCode * 397) ^ (int) network;
        hashCode = (hashCode * 397) ^ (int) format;
        hashCode = (hashCode * 397) ^ (analyticsScreenName != null ? analyticsScreenName.GetHashCode() : 0);
        // The int number is XORed in as-is, since an int is its own hash.
        hashCode = (hashCode * 397) ^ number;
        return hashCode;
      }
    }

    public bool Equals(AE_LORVARELAds_AdView other) {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      // Every field must match: the two enums by value, the screen name by ordinal string
      // equality, and number exactly.
      return network == other.network && format == other.format && string.Equals(analyticsScreenName, other.analyticsScreenName) && number == other.number;
    }

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      return obj is AE_LORVARELAds_AdView && Equals((AE_LORVARELAds_AdView) obj);
    }

    public static bool operator ==(AE_LORVARELAds_AdView left, AE_LORVARELAds_AdView right) => Equals(left, right);
    public static bool operator !=(AE_LORVARELAds_AdView left, AE_LORVARELAds_AdView right) => !Equals(left, right);

    /// <summary>
    /// The event name takes the format as a suffix, so each ad format reports under its own
    /// Facebook event name. number is passed as a numeric parameter, not as text.
    /// </summary>
    public IFacebookData facebookData =>
      new FacebookData(
        $"tlpads_ad_view_{Str.s(format, AdFormat_.str)}",
        ImmutableArray.Create(
          FacebookEventParameter.a("network", Str.s(AdNetwork_.name(network))),
          FacebookEventParameter.a("screen", Str.s(analyticsScreenName)),
          FacebookEventParameter.a("number", number)
        )
      );
  }

  /// <summary>
  /// Reports a display-stage event for an interstitial ad to Crunchy. The format is fixed to
  /// Interstitial, not stored, so only network, screen and event take part in equality.
  /// </summary>
  public class AE_LORVARELAds_InterstitialDisplayed : ICrunchyEvent, IAnalyticsEvent, IEquatable<AE_LORVARELAds_InterstitialDisplayed> {
    public readonly AdNetwork network;
    public readonly string screenName;
    public readonly AdEvent evt;

    /// <summary>
    /// Unlike the try-show event, this payload is built from an immutable array of three key-value
    /// pairs. Every key is always present, and the event name is written through AdEvent_.asStr.
    /// </summary>
    public CrunchyData crunchy =>
      new CrunchyData(
        Str.s(AdFormat.Interstitial, AdFormat_.str), 
        ImmutableArray.Create(
          kv("ad-network", AdNetwork_.name(network)), kv("screen", screenName), kv("event", AdEvent_.asStr(evt))
        )
      );

    public AE_LORVARELAds_InterstitialDisplayed(AdNetwork network, string screenName, AdEvent evt) {
      this.network = network;
      this.screenName = screenName;
      this.evt = evt;
    }

    public override string ToString() => $"AE_LORVARELAds_InterstitialDisplayed(network: {network}, screenName: {screenName}, evt: {evt})";

    /// <summary>
    /// The same 397 multiply-XOR scheme, over the three stored fields only, in declaration order.
    /// </summary>
    public override int GetHashCode() {
      unchecked {
        var hashCode = 0;
        hashCode = (hashCode * 397) ^ (int) network;
        hashCode = (hashCode * 397) ^ (screenName != null ? screenName.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (int) evt;
        return hashCode;
      }
    }

    public bool Equals(AE_LORVARELAds_InterstitialDisplayed other) {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      return network == other.network && string.Equals(screenName, other.screenName) && evt == other.evt;
    }

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      return obj is AE_LORVARELAds_InterstitialDisplayed && Equals((AE_LORVARELAds_InterstitialDisplayed) obj);
    }

    public static bool operator ==(AE_LORVARELAds_InterstitialDisplayed left, AE_LORVARELAds_InterstitialDisplayed right) => Equals(left, right);
    public static bool operator !=(AE_LORVARELAds_InterstitialDisplayed left, AE_LORVARELAds_InterstitialDisplayed right) => !Equals(left, right);
  }
}
