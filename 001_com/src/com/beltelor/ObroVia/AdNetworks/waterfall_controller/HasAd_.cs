/*
 * Maps a bool to HasAd: true gives HasAd, false gives NoAd.
 */
using com.beltelor.TLPLib.Data.typeclasses;

namespace com.beltelor.ObroVia.AdNetworks.waterfall_controller {
  public static class HasAd_ {
    public static HasAd asHasAd(this bool b) => b ? HasAd.HasAd : HasAd.NoAd;
  }
}
