using System;
using UnityEngine;

namespace Code.Blocks {
  /// <summary>
  /// The colours the mining upgrades screen draws with: a tool's picture when it is unlocked or
  /// locked, the border of the selected upgrade, and the border of an upgrade by its level.
  /// </summary>
  [CreateAssetMenu(menuName = "Minecraft/Colors")]
  public class MinecraftColorsSO : ScriptableObject {
    [SerializeField] Color
      _toolUnlocked = new Color(1f, 1f, 1f), _toolLocked = new Color(0.5f, 0.5f, 0.5f),
      _selectedUpgrade = new Color(1f, 0.92f, 0.016f);
    /// <summary>One colour a level, from level 0; levels past the end take the last one.</summary>
    [SerializeField] Color[] _upgradeColors = { new Color(1f, 1f, 1f) };

    public Color toolUnlocked => _toolUnlocked;
    public Color toolLocked => _toolLocked;
    public Color selectedUpgrade => _selectedUpgrade;

    public Color upgradeColor(int levelIndex) =>
      _upgradeColors.Length == 0 ? new Color(1f, 1f, 1f) : _upgradeColors[Math.Max(0, Math.Min(levelIndex, _upgradeColors.Length - 1))];
  }
}
