using System;
using UnityEngine;

namespace Code.Blocks {
  /// <summary>
  /// The colours the mining upgrades screen draws with: a tool's picture when it is unlocked or
  /// locked, the border of the selected upgrade, and the border of an upgrade by its level.
  /// </summary>
  [CreateAssetMenu(menuName = "Minecraft/Colors")]
  public class MinecraftColorsSO : ScriptableObject {
    [SerializeField] Color _toolUnlocked = Color.white, _toolLocked = Color.gray, _selectedUpgrade = Color.yellow;
    /// <summary>One colour a level, from level 0; levels past the end take the last one.</summary>
    [SerializeField] Color[] _upgradeColors = { Color.white };

    public Color toolUnlocked => _toolUnlocked;
    public Color toolLocked => _toolLocked;
    public Color selectedUpgrade => _selectedUpgrade;

    public Color upgradeColor(int levelIndex) =>
      _upgradeColors.Length == 0 ? Color.white : _upgradeColors[Math.Max(0, Math.Min(levelIndex, _upgradeColors.Length - 1))];
  }
}
