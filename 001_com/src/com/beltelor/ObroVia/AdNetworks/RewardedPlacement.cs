/*
 * Tags a placement string as rewarded by returning the Rewarded placement type.
 */
namespace com.beltelor.ObroVia.AdNetworks {
  public class RewardedPlacement : Placement {
    protected override PlacementType type() { return PlacementType.Rewarded; }
    public RewardedPlacement(string value) : base(value) {}
  }
}
