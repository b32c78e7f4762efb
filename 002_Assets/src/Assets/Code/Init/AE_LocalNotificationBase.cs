/*
 * Shared body of local notification events. The constructor stores the notification's id, time and
 * user data, and the GA, Firebase and Flurry conversions are built from those, so a subclass
 * supplies only eventName.
 */
using System;
using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.ObroVia.LocalNotifications;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Init {
  /// <summary>
  /// A local notification event: which notification, when, and the data it carries. Subclasses
  /// only name the event.
  /// </summary>
  public abstract class AE_LocalNotificationBase : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
    public readonly LocalNotificationId id;
    public readonly DateTime at;
    public readonly IDictionary<string, string> userData;

    public abstract string eventName { get; }

    protected AE_LocalNotificationBase(LocalNotificationId id, DateTime at, IDictionary<string, string> userData) {
      this.id = id;
      this.at = at;
      // A null map becomes an empty one, so the loops below add nothing instead of failing.
      this.userData = userData ?? new Dictionary<string, string>();
    }

    /// <summary>
    /// Fixed pattern of year-month-day and 24-hour time, shared by the GA event and both maps.
    /// </summary>
    string atStr => at.ToString("yyyy-MM-dd HH:mm:ss");

    public GAEvent toGA() => new GAEvent(eventName, id.id.ToString(), atStr);

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
      var p = FirebaseEvent.createEmptyParams()
        .addAnd("id", new OneOf<string, long, double>((long) id.id))
        .addAnd("at", atStr.firebaseParam(FirebaseEvent.Trim.KeepRightSide));
      // User data is written after id and at through the indexer, so a user key named id or at
      // replaces those values.
      foreach (var kv in userData) p[kv.Key] = kv.Value.firebaseParam(FirebaseEvent.Trim.Long);
      return p;
    }

    public IDictionary<string, string> flurryParams() {
      var p = FlurryEvent.createEmptyParams().addAnd("id", id.id.ToString()).addAnd("at", atStr);
      foreach (var kv in userData) p[kv.Key] = kv.Value;
      return p;
    }
  }
}
