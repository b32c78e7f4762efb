/*
 * Describes a car-selection analytics event and renders it for three sinks: a GA event with the
 * action "selected" and the car as its third argument, Firebase params with the car name trimmed
 * by Trim.Long, and Flurry params with the car name as given.
 */
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.TLPLib.Extensions;
using System.Collections.Generic;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Init {
  public class AE_CarSelected : 
    IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {

    public readonly string car;

    public AE_CarSelected(string car) {
      this.car = car;
    }

    public string eventName { get { return "car_selected"; } }

    public GAEvent toGA() {
      return new GAEvent(eventName, "selected", car);
    }

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
      return 
        FirebaseEvent.createEmptyParams().
        addAnd("car", car.firebaseParam(FirebaseEvent.Trim.Long));
    }

    public IDictionary<string, string> flurryParams() {
      return FlurryEvent.createEmptyParams().
        addAnd("car", car);
    }
  }
}
