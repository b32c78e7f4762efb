/*
 * Applies per-placement daily caps on top of the mediation's rewarded ads. Placements without a
 * configured cap pass straight through to mediation. Capped placements report LimitReached once
 * exhausted and refuse to show. Every completed rewarded result bumps the stored count.
 */
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace com.beltelor.ObroVia.welvinor {
  public class WelvinorRewarded : RewardedAds {
    readonly IWelvinorMediation welvinorMediation;
    readonly WelvinorRewardedLimits limits;

    public WelvinorRewarded(
      IWelvinorMediation welvinorMediation, WelvinorRewardedLimits limits
    ) {
      this.welvinorMediation = welvinorMediation;
      this.limits = limits;
    }

    /// <summary>
    /// The cap outranks ad readiness. Mapping the stored placement model re-evaluates limitReached
    /// whenever the persisted record changes.
    /// </summary>
    public IRxVal<AdAvailability> rewardedAdAvailable(RewardedPlacement rewardedPlacement) =>
      limits.getLimit(rewardedPlacement)
        .fold(
          () => welvinorMediation.rewardedAdAvailable.map(AdAvailabilityExt.toAvailability),
          p => welvinorMediation.rewardedAdAvailable.zip(
            p.placementModel.map(_ => p.limitReached),
            (adAvailable, limitReached) =>
              limitReached ? AdAvailability.LimitReached :
                adAvailable ? AdAvailability.Available :
                  AdAvailability.NotAvailable
          )
        );

    public Option<RewardedAdResult> showRewarded(
      string analyticsScreenName, RewardedPlacement placement
    ) {
      var limit = limits.getLimit(placement);

      // Shows when there is no cap, or when the cap exists and is not yet reached.
      var result = limit.fold(true, l => !l.limitReached)
        ? welvinorMediation.showRewarded(placement).some()
        : Option<RewardedAdResult>.None;
      
      foreach (var r in result) {
        foreach (var l in limit) {
          // The count increases when the result completes, whatever its value, including a false
          // from the timeout.
          r.videoWatched.onComplete(_ => l.videoWatched());
        }
      }

      return result;
    }
  }
}
