namespace Assets.Code.Screens.enums {
  /// <summary>The mascot animator's triggers; the names are the trigger names.</summary>
  public enum MascotTriggers {
    eyes,
    jump,
    sad,
    scale,
    talk
  }
}
