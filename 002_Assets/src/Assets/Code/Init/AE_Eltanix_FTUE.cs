/*
 * Firebase-only first-time-user-experience event that reports one action string under the key
 * FTUETap, trimmed with Trim.Long, with the event name FTUE.
 */
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.firebase.analytics;
using System.Collections.Generic;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Init {
  public class AE_Eltanix_FTUE : IFirebaseEvent {
    /// <summary>
    /// Set once in the constructor and read on every firebaseParams call.
    /// </summary>
    private readonly string action;
    public string eventName { get { return "FTUE"; } }

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
      return
        FirebaseEvent.createEmptyParams().addAnd("FTUETap", action.firebaseParam(FirebaseEvent.Trim.Long));
    }
    
    public AE_Eltanix_FTUE(string action) { this.action = action; }
  }
}
