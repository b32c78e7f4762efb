/*
 * Wraps a rewarded-ad waterfall init so that exceptions from fetching or from showing are caught
 * and logged under the label "incentivized". A successful show returns its future of a bool
 * unchanged.
 */
using System;
using com.beltelor.ObroVia.AdNetworks.waterfall_controller;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;

namespace com.beltelor.ObroVia.AdNetworks {
  public class RewardedFns {
    public readonly AdWaterfallInit<ShowRewardedFn> init;

    public RewardedFns(AdWaterfallInit<ShowRewardedFn> init) {
      this.init = new AdWaterfallInit<ShowRewardedFn>(
        init.network,
        () => {
          try { init.startFetch(); }
          catch (Exception e) {
            Log.d.error($"Error while fetching {init.network} incentivized", e);
          }
        },
        init.adStatusChanged.map(adStatus => adStatus.mapGotAd(wrapFn))
      );
    }

    private ShowRewardedFn wrapFn(ShowRewardedFn fn) => 
      () => {
        try { return fn(); }
        catch (Exception e) {
          Log.d.error($"Error while showing {init.network} incentivized", e);
          // A throwing show becomes a failure result holding AdShowFailure.unknown, cast to the
          // Either's failure side. The banner and interstitial wrappers use failException instead.
          return new AdShowResult<Future<bool>>(
            (Either<AdShowFailure, Future<bool>>) AdShowFailure.unknown
          );
        }
      };
  }
}
