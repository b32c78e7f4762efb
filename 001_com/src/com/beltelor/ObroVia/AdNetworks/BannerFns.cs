/*
 * Rebuilds a banner waterfall init so that fetching, showing and hiding never let an exception
 * escape. Each call is caught and logged with the network name. A failed show becomes a failure
 * result, while a failed fetch or hide is only logged. Every status from adStatusChanged is passed
 * through mapGotAd with wrapFns, so consumers get the wrapped show and hide functions.
 */
using System;
using com.beltelor.ObroVia.AdNetworks.waterfall_controller;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using UnityEngine;

namespace com.beltelor.ObroVia.AdNetworks {
  public class BannerFns {
    public readonly AdWaterfallInit<BannerShowHideFns> init;

    public BannerFns(AdWaterfallInit<BannerShowHideFns> init) {
      // Inside the lambdas below, init is the constructor parameter, not the field, so the
      // caller's own unwrapped startFetch is what runs.
      this.init = new AdWaterfallInit<BannerShowHideFns>(
        init.network,
        () => {
          try { init.startFetch(); }
          catch (Exception e) {
            Log.d.error($"Error while fetching {init.network} banner", e);
          }
        },
        init.adStatusChanged.map(adStatus => adStatus.mapGotAd(wrapFns))
      );
    }

    private BannerShowHideFns wrapFns(BannerShowHideFns fns) =>
      new BannerShowHideFns(wrapShowFn(fns.show), wrapFn(fns.hide));

    private Fn<AdShowResult<Unit>> wrapShowFn(Fn<AdShowResult<Unit>> fn) => () => {
      try { return fn(); }
      catch (Exception e) {
        Log.d.error($"Error while showing {init.network} banner", e);
        // A throwing show reports failException, so callers get a result instead of an exception.
        return AdShowResult.failException;
      }
    };

    private Action wrapFn(Action fn) => () => {
      try { fn(); }
      catch (Exception e) {
        // Hiding returns nothing, so a failure here is only logged.
        Log.d.error($"Error while hiding {init.network} banner", e);
      }
    };
  }
}
