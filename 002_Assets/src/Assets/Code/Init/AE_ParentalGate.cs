/*
 * Records the result of a parental gate check as one boolean, sent to Google Analytics as a label
 * and to Firebase and Flurry as a "passed" string.
 */
using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Init {
  public class AE_ParentalGate : IConvertableToGAEvent, IAnalyticsEvent, IFirebaseEvent, IFlurryEvent {
    public readonly bool passed;

    public string eventName { get { return "parental_gate"; } }

    public AE_ParentalGate(bool passed) {
      this.passed = passed;
    }

    public GAEvent toGA() {
      // The Google Analytics label reads "Success" or "Failed", not the boolean text.
      return new GAEvent(eventName, passed ? "Success" : "Failed");
    }

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
      // bool.ToString gives "True" or "False", so Firebase and Flurry receive those capitalized
      // strings.
      return FirebaseEvent.createEmptyParams().addAnd("passed", passed.ToString().firebaseParam(FirebaseEvent.Trim.KeepRightSide));
    }

    public IDictionary<string, string> flurryParams() {
      return FlurryEvent.createEmptyParams().addAnd("passed", passed.ToString());
    }
  }
}
