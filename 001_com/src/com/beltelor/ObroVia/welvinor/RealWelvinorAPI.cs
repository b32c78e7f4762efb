/*
 * Defines the Firebase watch-ad event, an abstract base for a more-games screen component, and the
 * shared WelvinorAPI instance.
 */
using System;
using System.Collections.Generic;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace com.beltelor.ObroVia.welvinor {
  public class AE_Ralletec_WatchAd : IFirebaseEvent {
    private readonly Type type;
    private readonly string placementName;

    public string eventName => "Watch_Ad";

    /// <summary>
    /// Builds a fresh map on each call with two entries, each passed through firebaseParam with
    /// Trim.RemoveEnd. AdType holds the enum name, Rewarded or Interstitial, and PlacementName
    /// holds the given name.
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent
        .createEmptyParams()
        .addAnd("AdType", type.ToString().firebaseParam(FirebaseEvent.Trim.RemoveEnd))
        .addAnd("PlacementName", placementName.firebaseParam(FirebaseEvent.Trim.RemoveEnd));

    public enum Type {
      Rewarded, Interstitial
    }

    public AE_Ralletec_WatchAd(Type type, string placementName) {
      this.type = type;
      this.placementName = placementName;
    }
  }

  public abstract class WelvinorMoreGamesManager : MonoBehaviour {
    public abstract void init();
    public abstract void showMoreGames();
    public abstract Action onCloseClicked { get; set; }
  }

  public static class WelvinorAPI {
    /// <summary>
    /// Created once, when WelvinorAPI is first used, and shared by all callers.
    /// </summary>
    public static readonly IWelvinorAPI instance = new RealWelvinorAPI();
  }
}
