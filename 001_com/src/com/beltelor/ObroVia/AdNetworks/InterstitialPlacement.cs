/*
 * Tags a placement string as interstitial by returning the Interstitial placement type.
 */
namespace com.beltelor.ObroVia.AdNetworks {
  public class InterstitialPlacement : Placement {
    protected override PlacementType type() { return PlacementType.Interstitial; }
    public InterstitialPlacement(string value) : base(value) {}
  }
}
