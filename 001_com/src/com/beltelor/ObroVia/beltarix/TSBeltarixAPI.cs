/*
 * Stands in for the Beltarix SDK. init completes at once with NoOpBeltarix, whose mediation
 * reports ads as available and answers each show request with an already finished result. Its
 * offer wall is never available, and the future from showing it never completes. BeltarixApi also
 * defines the result values these calls return: offer-wall coins or an error, and the reason and
 * network reported when an ad closes.
 */
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using GenerationAttributes;
using UnityEngine;
using Log = com.beltelor.TLPLib.Logger.Log;
using Timer = com.beltelor.TLPLib.Concurrent.Timer;

namespace com.beltelor.ObroVia.beltarix {
  public static class BeltarixApi {
    public struct FyberCoins : System.IEquatable<FyberCoins> {
      public readonly int amount;

      public FyberCoins(int amount) { this.amount = amount; }

      public override string ToString() => "FyberCoins(amount: " + amount + ")";

      /// <summary>
      /// The hash is the amount itself, so FyberCoins(50) hashes to 50.
      /// </summary>
      public override int GetHashCode() => amount;

      public bool Equals(FyberCoins other) => amount == other.amount;

      public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) return false;
        return obj is FyberCoins && Equals((FyberCoins) obj);
      }

      public static bool operator ==(FyberCoins left, FyberCoins right) => left.Equals(right);
      public static bool operator !=(FyberCoins left, FyberCoins right) => !left.Equals(right);
    }

    public struct FyberResult {
      public readonly Either<string, FyberCoins> value;

      /// <summary>
      /// Each constructor assigns the coins or the error text to value through an implicit
      /// conversion to Either, so a FyberResult holds exactly one of them.
      /// </summary>
      public FyberResult(FyberCoins coins) { value = coins; }
      public FyberResult(string error) { value = error; }
    }

    public struct AdCloseResult : System.IEquatable<AdCloseResult> {
      public readonly AdCloseReason reason;
      public readonly string adNetwork;
      public readonly Option<string> errorInBetween;

      /// <summary>
      /// Used only for the shared static results at the end of the struct; it sets a fixed network
      /// label and no error.
      /// </summary>
      AdCloseResult(AdCloseReason reason) {
        adNetwork = "Mopub mediation";
        errorInBetween = Option<string>.None;
        this.reason = reason;
      }

      public AdCloseResult(AdCloseReason reason, AndroidJavaObject map, Option<AndroidJavaObject> errorMap) {
        // The defaults are assigned first so that every field is set even when the Java calls
        // below throw; in that case the error is logged and the defaults stay.
        adNetwork = "N/A";
        errorInBetween = F.none<string>();
        try {
          adNetwork = map.Call<string>("get", "ad_network");
          // The option holds zero or one map, so the loop body runs at most once, and
          // errorInBetween becomes whatever nonEmptyOpt returns for the Error Msg entry.
          foreach (var error in errorMap) {
            errorInBetween = error.Call<string>("get", "Error Msg").nonEmptyOpt(false);
          }
        }
        catch (System.Exception e) {
          Log.d.error(e);
        }
        // Set after the try block, so the reason is kept whether or not reading the map failed.
        this.reason = reason;
      }

      public AdCloseResult(AdCloseReason reason, string adNetwork, Option<string> errorInBetween) {
        this.reason = reason;
        this.adNetwork = adNetwork;
        this.errorInBetween = errorInBetween;
      }

      public override string ToString() =>
        "AdCloseResult(" +
        "reason: " + reason + ", " +
        "adNetwork: " + adNetwork + ", " +
        "errorInBetween: " + errorInBetween +
        ")";

      public override int GetHashCode() {
        unchecked {
          var hashCode = 0;
          // The enum's int value feeds the hash, so Closed contributes 1 and CallbackTimeout
          // contributes 4.
          hashCode = (hashCode * 397) ^ (int) reason;
          hashCode = (hashCode * 397) ^ (adNetwork != null ? adNetwork.GetHashCode() : 0);
          hashCode = (hashCode * 397) ^ errorInBetween.GetHashCode();
          return hashCode;
        }
      }

      public bool Equals(AdCloseResult other) =>
        reason == other.reason && string.Equals(adNetwork, other.adNetwork) && errorInBetween.Equals(other.errorInBetween);

      public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) return false;
        return obj is AdCloseResult && Equals((AdCloseResult) obj);
      }

      public static bool operator ==(AdCloseResult left, AdCloseResult right) => left.Equals(right);
      public static bool operator !=(AdCloseResult left, AdCloseResult right) => !left.Equals(right);

      /// <summary>
      /// Shared results built with the private constructor; each differs only in its reason.
      /// </summary>
      public static AdCloseResult finished = new AdCloseResult(AdCloseReason.Finished);
      public static AdCloseResult skipped = new AdCloseResult(AdCloseReason.Skipped);
      public static AdCloseResult closed = new AdCloseResult(AdCloseReason.Closed);
      public static AdCloseResult playbackError = new AdCloseResult(AdCloseReason.PlaybackError);
      public static AdCloseResult errorShowing = new AdCloseResult(AdCloseReason.CallbackTimeout);
    }

    public enum AdCloseReason {
      Finished = 0,
      Closed = 1,
      Skipped = 2,
      PlaybackError = 3,
      CallbackTimeout = 4
    }

    /// <summary>
    /// Returns an already completed future, so callers waiting on it continue at once with a
    /// NoOpBeltarix.
    /// </summary>
    public static Future<IBeltarixAPI> init(
      IRxVal<OperationMode> operationMode,
      bool isFirstSession, bool turnOffMediation, bool immediatelyAskForPermissions = true
    ) => Future.successful<IBeltarixAPI>(new NoOpBeltarix(operationMode));
  }

  public class NoOpBeltarix : IBeltarixAPI {
    public IBeltarixMediation mediation { get; }

    public NoOpBeltarix(IRxVal<OperationMode> operationMode) {
      mediation = NoOpBeltarixMediation.instance;
    }

    public IBeltarixOfferWall offerWall => NoOpBeltarixOfferWall.instance;

    public bool isCrossPromoAvailable() {
      return false;
    }

    public void showCrossPromo() {
    }

    public void rateUs() {
    }

    /// <summary>
    /// Being expression-bodied, this property builds a new lazy value on each access, wrapping an
    /// already completed future.
    /// </summary>
    public LazyVal<Future<Unit>> askForPermissions => F.lazyLift(Future.successful(F.unit));
  }

  public class NoOpBeltarixMediation : IBeltarixMediation {
    public static readonly IBeltarixMediation instance = new NoOpBeltarixMediation();

    /// <summary>
    /// Both availability checks answer true, matching videoAvailable and interstitialAvailable
    /// below, which are cached at true.
    /// </summary>
    public bool isVideoAvailable() {
      return true;
    }

    public bool isInterstitialAvailable() {
      return true;
    }

    public void showExitAd() {
    }

    /// <summary>
    /// Always returns Some holding a completed future that reports Finished on the network named
    /// test with no error; showVideo below does the same.
    /// </summary>
    public Option<Future<BeltarixApi.AdCloseResult>> showInterstitial(string placementName) {
      return Future
        .successful(new BeltarixApi.AdCloseResult(BeltarixApi.AdCloseReason.Finished, "test", F.none<string>()))
        .some();
    }

    public Option<Future<BeltarixApi.AdCloseResult>> showVideo(string spotName) {
      return Future
        .successful(new BeltarixApi.AdCloseResult(BeltarixApi.AdCloseReason.Finished, "test", F.none<string>()))
        .some();
    }

    public IRxVal<bool> videoAvailable { get; } = RxVal.cached(true);
    public IRxVal<bool> interstitialAvailable { get; } = RxVal.cached(true);
  }

  public class NoOpBeltarixOfferWall : IBeltarixOfferWall {
    public static IBeltarixOfferWall instance { get; } = new NoOpBeltarixOfferWall();

    /// <summary>
    /// Nothing in this class pushes into the subject, so onOfferwallResult emits no values from
    /// here.
    /// </summary>
    private readonly Subject<BeltarixApi.FyberResult> _onOfferwallResult = new Subject<BeltarixApi.FyberResult>();

    private NoOpBeltarixOfferWall() { }

    public bool isOfferwallAvailable() {
      return false;
    }

    public Future<BeltarixApi.FyberResult> showOfferWall() {
      // The future is never completed, so anything waiting on the offer wall result waits
      // indefinitely.
      return Future.unfulfilled<BeltarixApi.FyberResult>();
    }

    public IObservable<BeltarixApi.FyberResult> onOfferwallResult => _onOfferwallResult;
  }
}
