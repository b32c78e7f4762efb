namespace Assets.Code.Cars.Customizable {
  /// <summary>The tab of the car customization screen that a kind of part is picked on.</summary>
  public enum CarPartSelectionTab : byte {
    Accessories,
    Wheels,
    Bodies,
    Characters,
    Vfx
  }
}
