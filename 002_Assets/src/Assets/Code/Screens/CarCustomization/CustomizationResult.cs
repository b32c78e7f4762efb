using Assets.Code.Cars.Customizable;

namespace Assets.Code.Screens.CarCustomization {
  /// <summary>What the player left the car customization screen with: the parts chosen, and whether to go and play.</summary>
  public class CustomizationResult {
    public readonly PartModelsForSingleCar parts;
    public readonly bool goToPlay;

    public CustomizationResult(PartModelsForSingleCar parts, bool goToPlay) {
      this.parts = parts;
      this.goToPlay = goToPlay;
    }

    public override string ToString() =>
      $"{nameof(CustomizationResult)}({nameof(parts)}: {parts}, {nameof(goToPlay)}: {goToPlay})";
  }
}
