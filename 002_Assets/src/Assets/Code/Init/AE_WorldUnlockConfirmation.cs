/*
 * Reports the outcome of confirming a world unlock: the world, the payment method, success and the
 * price. GA folds method and result into one action string, while Firebase and Flurry receive four
 * separate parameters.
 */
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.TLPLib.Extensions;
using System.Collections.Generic;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Init {
  public class AE_WorldUnlockConfirmation : 
    IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {

    /// <summary>
    /// Coins is the only member, so method is Coins unless a raw byte value is cast in.
    /// </summary>
    public enum Method : byte { Coins }

    public readonly string worldName;
    public readonly Method method;
    public readonly bool successful;
    public readonly int price;

    public AE_WorldUnlockConfirmation(
      string worldName, Method method, bool successful, int price
    ) {
      this.worldName = worldName;
      this.method = method;
      this.successful = successful;
      this.price = price;
    }

    public string eventName { get { return "world_unlock_confirmation"; } }

    public GAEvent toGA() {
      return new GAEvent(
        eventName, method + " " + (successful ? "success" : "failure"), worldName
      );
    }

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
      return FirebaseEvent.createEmptyParams().
        addAnd("world_name", worldName.firebaseParam(FirebaseEvent.Trim.Long)).
        addAnd("method", method.ToString().firebaseParam(FirebaseEvent.Trim.Long)).
        addAnd("successful", successful.ToString().firebaseParam(FirebaseEvent.Trim.Long)).
        addAnd("price", FirebaseEvent.param(price));
    }

    public IDictionary<string, string> flurryParams() {
      return
        FlurryEvent.createEmptyParams().
        addAnd("world_name", worldName).
        addAnd("method", method.ToString()).
        addAnd("successful", successful.ToString()).
        addAnd("price", price.ToString());
    }
  }
}
