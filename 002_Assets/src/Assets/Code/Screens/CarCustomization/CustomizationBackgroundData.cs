using System;

namespace Assets.Code.Screens.CarCustomization {
  /// <summary>Background settings of the customization screen; the files read none of its members yet.</summary>
  [Serializable]
  public class CustomizationBackgroundData {}
}
