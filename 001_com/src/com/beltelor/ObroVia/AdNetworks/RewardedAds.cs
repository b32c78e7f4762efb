using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace com.beltelor.ObroVia.AdNetworks {
  /// <summary>Rewarded ads of one ad backend, asked for by placement.</summary>
  public interface RewardedAds {
    IRxVal<AdAvailability> rewardedAdAvailable(RewardedPlacement placement);

    /// <summary>None when no ad could be shown.</summary>
    Option<RewardedAdResult> showRewarded(string analyticsScreenName, RewardedPlacement placement);
  }
}
