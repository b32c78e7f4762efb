/*
 * Flurry-only event for claiming a daily reward; the day number is sent as its decimal string, so
 * day 3 becomes "3".
 */
using System.Collections.Generic;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.TLPLib.Extensions;

namespace Assets.Code.Init {
  public class AE_ClaimDailyReward :  IFlurryEvent {
    /// <summary>
    /// Unsigned, so it is never negative.
    /// </summary>
    public readonly uint dayNumber;

    public AE_ClaimDailyReward(uint dayNumber) {
      this.dayNumber = dayNumber;
    }

    public string eventName { get { return "claim_daily_reward"; } }

    public IDictionary<string, string> flurryParams() {
      return FlurryEvent.createEmptyParams().
        addAnd("day_number", dayNumber.ToString());
    }
  }
}
