/*
 * Pairs a function that tries to show a banner and returns how it went with an action that hides
 * it.
 */
using System;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.AdNetworks {
  public struct BannerShowHideFns {
    public readonly Fn<AdShowResult<Unit>> show;
    public readonly Action hide;

    public BannerShowHideFns(Fn<AdShowResult<Unit>> show, Action hide) {
      this.show = show;
      this.hide = hide;
    }
  }
}
