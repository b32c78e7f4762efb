/*
 * Reports a UI button click with a required button name and an optional context, sending both to
 * GA, Firebase and Flurry. The context is kept as an Option, so a missing context travels as None
 * rather than null.
 */
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.TLPLib.Extensions;
using System.Collections.Generic;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Init {
  public class AE_UIButtonClick : 
    IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {

    public readonly string buttonName;
    public readonly Option<string> context;

    public AE_UIButtonClick(string buttonName, string context = null) {
      this.buttonName = buttonName;
      // F.opt turns the default null into an empty Option, so omitting the argument means no
      // context.
      this.context = F.opt(context);
    }

    public string eventName { get { return "ui_button_click"; } }

    public GAEvent toGA() {
      // getOrNull hands GA a null second argument when no context was given.
      return new GAEvent(
        eventName, context.getOrNull(), buttonName);
    }

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
      return 
        FirebaseEvent.createEmptyParams().
        addAnd("button_name", buttonName.firebaseParam(FirebaseEvent.Trim.Long)).
        addOptAnd(
          "context", 
          context.map(a => a.firebaseParam(FirebaseEvent.Trim.Long))
        );
    }

    public IDictionary<string, string> flurryParams() {
      return FlurryEvent.createEmptyParams().
        addAnd("button_name", buttonName).
        addOptAnd("context", context);
    }
  }
}
