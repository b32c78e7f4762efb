/*
 * Concrete ResourceReference subclass for CarPartSprites; it adds no members.
 */
using com.beltelor.TLPLib.ResourceReference;

namespace Assets.Code.Cars.Customizable {
  public class CarPartSpritesReference : ResourceReference<CarPartSprites> {}
}
