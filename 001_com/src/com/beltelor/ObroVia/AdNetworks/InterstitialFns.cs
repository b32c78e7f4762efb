/*
 * Wraps an interstitial waterfall init the same way: exceptions from fetching or from the show
 * function are caught and logged with the network name. A throwing show returns failException in
 * place of a result.
 */
using System;
using com.beltelor.ObroVia.AdNetworks.waterfall_controller;
using com.beltelor.TLPLib.Logger;

namespace com.beltelor.ObroVia.AdNetworks {
  public class InterstitialFns {
    public readonly AdWaterfallInit<ShowInterstitialFn> init;

    public InterstitialFns(AdWaterfallInit<ShowInterstitialFn> init) {
      this.init = new AdWaterfallInit<ShowInterstitialFn>(
        init.network,
        () => {
          try { init.startFetch(); }
          catch (Exception e) {
            Log.d.error($"Error while fetching {init.network} interstitial", e);
          }
        },
        init.adStatusChanged.map(adStatus => adStatus.mapGotAd(wrapFn))
      );
    }

    /// <summary>
    /// The report argument is passed unchanged to the wrapped function.
    /// </summary>
    private ShowInterstitialFn wrapFn(ShowInterstitialFn fn) => report => {
      try { return fn(report); }
      catch (Exception e) {
        Log.d.error($"Error while showing {init.network} interstitial", e);
        return AdShowResult.failException;
      }
    };
  }
}
