/*
 * Describes an analytics event for something the user unlocked, holding the unlocked name, the
 * unlock method, a success flag and a price, and renders it for Google Analytics, Firebase and
 * Flurry. Subclasses supply the event name and may override either parameter map.
 */
namespace Assets.Code.Init {
  using System.Collections.Generic;
  using com.beltelor.GoogleAnalytics;
  using com.beltelor.ObroVia.Analytics;
  using com.beltelor.ObroVia.firebase.analytics;
  using com.beltelor.TLPLib.Data.typeclasses;
  using com.beltelor.TLPLib.Extensions;
  using com.beltelor.TLPLib.Functional;
  using UnityEngine.Scripting;

  #pragma warning disable 618
  public abstract class AE_UnlockedByUser :
    IConvertableToGAEvent,
    INamedAnalyticsEvent, IFirebaseEvent, IFlurryEvent
  {
    [Preserve] public enum Method : byte {
      Coins, RewardedAd
    }

    public static class Method_ {
      /// <summary>
      /// Maps each method to its analytics text; a value outside the enum throws instead of sending
      /// no text.
      /// </summary>
      [Preserve] public static readonly Str<Method> str = new Str.LambdaStr<Method>(m => {
        switch (m) {
          case Method.Coins      : return "coins";
          case Method.RewardedAd : return "rewarded";
          default                : throw new System.ArgumentOutOfRangeException(nameof(m), m, null);
        }
      });
    }

    public readonly string name;
    public readonly Method method;
    public readonly bool successful;
    public readonly int price;

    public abstract string eventName { get; }

    public AE_UnlockedByUser(bool successful, int price, Method method, string name) {
      this.successful = successful;
      this.price = price;
      this.method = method;
      this.name = name;
    }

    /// <summary>
    /// For example, RewardedAd with successful false yields "rewarded failure".
    /// </summary>
    public GAEvent toGA() => new GAEvent(eventName, $"{method.s(Method_.str)} {(successful ? "success" : "failure")}", name);

    /// <summary>
    /// Price is widened to long for Firebase, while the Flurry map gets every value as a string.
    /// </summary>
    public virtual IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
        .addAnd("method", method.s(Method_.str).firebaseParam())
        .addAnd("successful", successful.s().firebaseParam())
        .addAnd("price", price.toLong().firebaseParam());

    public virtual IDictionary<string, string> flurryParams() =>
      FlurryEvent.createEmptyParams()
        .addAnd("method", method.s(Method_.str))
        .addAnd("successful", successful.s())
        .addAnd("price", price.s());
  }
  #pragma warning restore 618
}
