/*
 * Defines concrete analytics events, each converting itself into the formats of the backends whose
 * interfaces it implements: Google Analytics, Firebase, Flurry and Crunchy. Each conversion is
 * built on demand from the event's readonly fields, so one instance can feed several backends.
 * Optional failure details travel as an Option and enter parameter maps only when present. Some
 * events return shared empty maps instead of allocating new ones.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.TLPLib.Data.typeclasses;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Analytics {
  /// <summary>
  /// Sent to Google Analytics as an app view rather than a plain event; the screen name is its only
  /// parameter.
  /// </summary>
  public class AE_ScreenView : IConvertableToGAAppView, IFirebaseEvent, IFlurryEvent {
    public readonly string screenName;

    public string eventName { get { return "game_screen_view"; } }

    public AE_ScreenView(string screenName) { this.screenName = screenName; }

    public GAAppView toGA() { return new GAAppView(screenName); }

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
      return FirebaseEvent.createEmptyParams().addAnd(
        "name", screenName.firebaseParam(FirebaseEvent.Trim.WithQuotes)
      );
    }

    public IDictionary<string, string> flurryParams() {
      return FlurryEvent.createEmptyParams().addAnd("name", screenName);
    }

    public override string ToString() { return $"{nameof(AE_ScreenView)}({screenName})"; }
  }

  public class AE_DConsoleInvoked : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent, ICrunchyEvent {
    public string eventName { get { return "dconsole_invoked"; } }
    public GAEvent toGA() { return new GAEvent(eventName); }
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
      return FirebaseEvent.emptyParamsDoNotMutate;
    }
    /// <summary>
    /// Returns the single static dictionary held by FlurryEvent, so adding to the result would
    /// change it for every event that returns it.
    /// </summary>
    public IDictionary<string, string> flurryParams() { return FlurryEvent.emptyParamsDoNotMutate; }

    /// <summary>
    /// The Crunchy type here is "dconsole", not the eventName used by the other backends.
    /// </summary>
    public CrunchyData crunchy { get { return new CrunchyData("dconsole", CrunchyData.emptyParams); } }
  }

  public class AE_TLPIAB_QuerySKUsError : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent, ICrunchyEvent {
    public readonly string errorMessage;

    public string eventName { get { return "tlpiab_query_skus_error"; } }

    public AE_TLPIAB_QuerySKUsError(string errorMessage) { this.errorMessage = errorMessage; }

    /// <summary>
    /// The error text becomes the label after trimTo with a limit of 500.
    /// </summary>
    public GAEvent toGA() {
      return new GAEvent(eventName, eventLabel: errorMessage.trimTo(500));
    }
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
      return FirebaseEvent.createEmptyParams().addAnd(
        "error_msg", FirebaseEvent.param(errorMessage, FirebaseEvent.Trim.Default)
      );
    }
    public IDictionary<string, string> flurryParams() {
      return FlurryEvent.createEmptyParams().addAnd("error_msg", errorMessage);
    }
    /// <summary>
    /// Only the type reaches Crunchy; the error message is not sent there.
    /// </summary>
    public CrunchyData crunchy { get { return new CrunchyData("tlpiab-query-skus-error", CrunchyData.emptyParams); } }
  }

  public class AE_TLPIAB_Purchase : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent, ICrunchyEvent {
    public readonly string sku;
    public readonly Option<Error> error;

    public string eventName { get { return "tlpiab_purchase"; } }

    public AE_TLPIAB_Purchase(string sku, Option<Error> error) {
      this.sku = sku;
      this.error = error;
    }

    /// <summary>
    /// The second argument is "success" when error is empty and "error" otherwise; the third is the
    /// SKU on success and the error message on failure, each cut by trimTo at 500. Example: sku
    /// "gems_100" with Error(7, "cancelled") gives "error" and "cancelled".
    /// </summary>
    public GAEvent toGA() {
      return new GAEvent(
        eventName,
        error.fold(
          "success",
          _ => "error"
        ),
        error.fold(
          () => sku.trimTo(500),
          error => error.errorMsg.trimTo(500)
        )
      );
    }

    /// <summary>
    /// The errorNo and error keys are added only when error holds a value, so a successful purchase
    /// yields just the sku entry; the int code is cast to long for Firebase.
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
      return FirebaseEvent.createEmptyParams()
        .addAnd("sku", FirebaseEvent.param(sku, FirebaseEvent.Trim.KeepEnd))
        .addOptAnd("errorNo", error.map(err => FirebaseEvent.param((long) err.errorNo)))
        .addOptAnd("error", error.map(err => FirebaseEvent.param(err.errorMsg, FirebaseEvent.Trim.Default)));
    }

    /// <summary>
    /// Same keys as the Firebase map, but all values are strings, with the code written through
    /// ToString.
    /// </summary>
    public IDictionary<string, string> flurryParams() {
      return FlurryEvent.createEmptyParams()
        .addAnd("sku", sku)
        .addOptAnd("errorNo", error.map(_ => _.errorNo.ToString()))
        .addOptAnd("error", error.map(_ => _.errorMsg));
    }

    /// <summary>
    /// Crunchy gets the SKU and, on failure, only the error number; the message is left out.
    /// Example: Error(7, "cancelled") yields sku plus errorNo "7".
    /// </summary>
    public CrunchyData crunchy {
      get { return new CrunchyData(
        "tlpiab-purchase",
        new Dictionary<string, string> { { "sku", sku } }
          .addOptAnd("errorNo", error.map(_ => _.errorNo.ToString()))
      ); }
    }

    /// <summary>
    /// Failure details of a purchase: a numeric code and a text message, copied into backend
    /// parameters above.
    /// </summary>
    public struct Error {
      public readonly int errorNo;
      public readonly string errorMsg;

      public Error(int errorNo, string errorMsg) {
        this.errorNo = errorNo;
        this.errorMsg = errorMsg;
      }
    }
  }
  
  /// <summary>
  /// Reported to Crunchy only; the SKU is its single query parameter.
  /// </summary>
  public class AE_TLPIAB_Subscription : ICrunchyEvent {
    public readonly string sku;

    public AE_TLPIAB_Subscription(string sku) {
      this.sku = sku;
    }

    public CrunchyData crunchy {
      get {
        return new CrunchyData(
          "tlpiab-subscription",
          ImmutableArray.Create(F.kv("sku", sku.s()))
        );
      }
    }
  }
}
