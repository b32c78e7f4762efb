/*
 * Typed resource reference that points at a car's CarAssetsSO asset.
 */
using com.beltelor.TLPLib.ResourceReference;

namespace Assets.Code.Cars.assets {
  public class CarAssetsReference : ResourceReference<CarAssetsSO> {}
}
