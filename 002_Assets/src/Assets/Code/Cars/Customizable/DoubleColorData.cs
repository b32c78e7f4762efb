using UnityEngine;

namespace Assets.Code.Cars.Customizable {
  /// <summary>A paint option of two colors: one for the primary fragments, one for the secondary.</summary>
  [CreateAssetMenu(menuName = "Game/Double Color Data")]
  public class DoubleColorData : ColorData {
    [SerializeField] Color _primary = Color.white, _secondary = Color.white;

    public override void applyTo(CarPartSpritesBase sprites, ICarMaterialFactory materialFactory) {
      ColorDataPaint.paint(sprites.primaryColorFragments, _primary, materialFactory);
      ColorDataPaint.paint(sprites.secondaryColorFragments, _secondary, materialFactory);
    }
  }
}
