/*
 * Firebase-only event that takes no data: its name is UserConsent_Accept, and it always carries a
 * single Accept parameter whose value is the fixed string Accept.
 */
using System.Collections.Generic;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Init {
  public class AE_Ralletec_UserConsentAccept : IFirebaseEvent {
    public string eventName { get { return "UserConsent_Accept"; } }
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
      return
        FirebaseEvent.createEmptyParams().
          addAnd("Accept", "Accept".firebaseParam(FirebaseEvent.Trim.Long));
    }
  }
}
