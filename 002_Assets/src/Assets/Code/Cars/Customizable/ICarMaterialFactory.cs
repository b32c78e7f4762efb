using UnityEngine;

namespace Assets.Code.Cars.Customizable {
  /// <summary>Gives the material that paints a car part fragment in a color.</summary>
  public interface ICarMaterialFactory {
    /// <summary>The same color always gives the same material.</summary>
    Material material(Color color);
  }
}
