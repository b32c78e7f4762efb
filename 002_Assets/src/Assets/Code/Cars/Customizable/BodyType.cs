/*
 * An ordered car part type for bodies, which are never removable.
 */
namespace Assets.Code.Cars.Customizable {
  public sealed class BodyType : CarPartTypeWithOrder {
    public override bool removable => false;
  }
}
