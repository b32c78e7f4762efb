/*
 * Extends the shared unlock event with a car name and an optional remaining duration, appending
 * both to the parameters the base class already builds for Firebase and Flurry.
 */
using System.Collections.Generic;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Data.typeclasses;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Init {
  public class AE_CarUnlockedByUser : AE_UnlockedByUser {
    /// <summary>
    /// Optional, because a duration may be unknown; mapping None yields None, so time_remaining
    /// then carries no value.
    /// </summary>
    private readonly Option<Duration> timeRemaining;

    public override string eventName { get { return "car_unlocked_by_user"; } }

    public AE_CarUnlockedByUser(
      bool successful, Option<Duration> timeRemaining, int price, Method method, string name
    ) : 
      base(successful, price, method, name) {
      this.timeRemaining = timeRemaining;
    }

    public override IDictionary<string, OneOf<string, long, double>> firebaseParams() {
      return
        base.firebaseParams().
        addAnd("car_name", name.firebaseParam(FirebaseEvent.Trim.Long)).
        addOptAnd(
          "time_remaining",
          timeRemaining.map(a => a.millis.toLong().firebaseParam())
        );
    }

    public override IDictionary<string, string> flurryParams() {
      return base.flurryParams().
        addAnd("car_name", name).
        addOptAnd("time_remaining", timeRemaining.map(a => a.s()));
    }
  }
}
