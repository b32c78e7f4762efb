/*
 * The two ad kinds a placement stands for, stored as bytes.
 */
namespace com.beltelor.ObroVia.AdNetworks {
  public enum PlacementType : byte { Interstitial, Rewarded }
}
