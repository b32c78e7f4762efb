/*
 * Names the project's physics and render layers, pairing each layer's name with its number as one
 * shared value.
 */
using com.beltelor.ObroVia.Data;

namespace unity_setting_handles {
  /// <summary>The physics/render layers set up in the project's tag manager.</summary>
  public static class Layers {
    /// <summary>
    /// Each number must match its layer's index in the tag manager; Default at 0 and UI at 5 are
    /// Unity's built-in layers.
    /// </summary>
    public static readonly UnityLayer
      Default = new UnityLayer("Default", 0),
      UI = new UnityLayer("UI", 5),
      Body = new UnityLayer("Body", 8),
      Wheel = new UnityLayer("Wheel", 9),
      Terrain = new UnityLayer("Terrain", 10),
      Menu = new UnityLayer("Menu", 11),
      Enemy = new UnityLayer("Enemy", 12),
      Enemy_Wheel = new UnityLayer("Enemy_Wheel", 13);
  }
}
