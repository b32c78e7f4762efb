using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>
  /// Shortcuts for trying the game out: unlocks for a short time, ads that count as watched. They
  /// are on only in the editor; a player's build never has them.
  /// </summary>
  public static class TestingShortcuts {
    /// <summary>False until <see cref="init"/> has run.</summary>
    public static bool enabled { get; private set; }

    /// <summary>Off while a screenshot is taken, so the play UI stays out of it.</summary>
    public static bool playUiEnabled { get; set; } = true;

    public static void init() {
      enabled = Application.isEditor;
    }
  }
}
