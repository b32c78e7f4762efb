/*
 * Base for level analytics events: it stores a level label and turns it into a one-entry "level"
 * parameter map for Firebase and Flurry, while each subclass supplies only the event name.
 */
using System.Collections.Generic;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Init {
  public abstract class AE_LevelEvent : IFirebaseEvent, IFlurryEvent {
    public readonly string levelLabel;
    public abstract string eventName { get; }

    protected AE_LevelEvent(string levelLabel) {
      this.levelLabel = levelLabel;
    }

    /// <summary>
    /// Subclasses may override this to add entries; the label goes in with KeepRightSide trimming.
    /// </summary>
    public virtual IDictionary<string, OneOf<string, long, double>> firebaseParams() {
      return FirebaseEvent.createEmptyParams().addAnd("level", levelLabel.firebaseParam(FirebaseEvent.Trim.KeepRightSide));
    }

    public virtual IDictionary<string, string> flurryParams() {
      return FlurryEvent.createEmptyParams().addAnd("level", levelLabel);
    }
  }
}
