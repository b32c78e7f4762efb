namespace Assets.Code.Screens.PlayUI {
  /// <summary>
  /// The play screen's handle on the device's vibration. BenTenPlayUI takes one but calls nothing
  /// on it.
  /// </summary>
  public class VibrationManager {}
}
