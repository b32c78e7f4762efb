/*
 * Reports a not-enough-coins event carrying two strings, context and contextItem. GA gets them as
 * its second and third arguments, while Firebase and Flurry get them under the keys context and
 * context_item.
 */
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.TLPLib.Extensions;
using System.Collections.Generic;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Init {
  public class AE_NotEnoughCoins : 
    IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {

    public readonly string context;
    public readonly string contextItem;

    public AE_NotEnoughCoins(string context, string contextItem) {
      this.context = context;
      this.contextItem = contextItem;
    }

    public string eventName { get { return "not_enough_coins"; } }

    public GAEvent toGA() {
      return new GAEvent(eventName, context, contextItem);
    }

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
      return 
        FirebaseEvent.createEmptyParams().
        addAnd("context", context.firebaseParam(FirebaseEvent.Trim.Long)).
        addAnd("context_item", contextItem.firebaseParam(FirebaseEvent.Trim.Long));
    }

    public IDictionary<string, string> flurryParams() {
      return FlurryEvent.createEmptyParams().
        addAnd("context", context).
        addAnd("context_item", contextItem);
    }
  }
}
