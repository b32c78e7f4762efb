/*
 * Two-valued answer to whether an ad is there or not.
 */
namespace com.beltelor.ObroVia.AdNetworks.waterfall_controller {
  public enum HasAd : byte { HasAd, NoAd }
}
