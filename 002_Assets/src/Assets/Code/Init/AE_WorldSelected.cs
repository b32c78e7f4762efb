/*
 * Reports a world selection together with whether that world was locked. GA encodes the lock in
 * the action string, while Firebase and Flurry send world and locked as separate parameters.
 */
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.TLPLib.Extensions;
using System.Collections.Generic;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Init {
  public class AE_WorldSelected : 
    IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {

    public readonly string world;
    public readonly bool locked;

    public AE_WorldSelected(string world, bool locked) {
      this.world = world;
      this.locked = locked;
    }

    public string eventName { get { return "world_selected"; } }

    public GAEvent toGA() {
      // For example, locked true gives the action selected_locked, and false gives
      // selected_unlocked.
      return new GAEvent(eventName, locked ? "selected_locked" : "selected_unlocked", world);
    }

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
      return 
        FirebaseEvent.createEmptyParams().
        addAnd("world", world.firebaseParam(FirebaseEvent.Trim.Long)).
        addAnd("locked", locked.ToString().firebaseParam(FirebaseEvent.Trim.Long));
    }

    public IDictionary<string, string> flurryParams() {
      return FlurryEvent.createEmptyParams().
        addAnd("world", world).
        addAnd("locked", locked.ToString());
    }
  }
}
