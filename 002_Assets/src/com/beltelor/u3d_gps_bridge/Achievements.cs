using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code;
using Assets.Code.Experience;
using com.beltelor.ObroVia.u3d_gps_bridge;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace com.beltelor.u3d_gps_bridge {
  /// <summary>The achievement given when the player reaches an experience level.</summary>
  [Serializable]
  public struct ExpLevelAchievement {
    [SerializeField] int _level;
    [SerializeField] AchievementId _gpsId;

    public int level => _level;
    public AchievementId gpsId => _gpsId;
  }

  /// <summary>The game's achievements: for completing a world and for reaching a level.</summary>
  [Serializable]
  public class Achievements {
    [SerializeField] WorldAchievement[] _worldsCompleted = new WorldAchievement[0];
    [SerializeField] ExpLevelAchievement[] _expLevelReached = new ExpLevelAchievement[0];

    public WorldAchievement[] worldsCompleted => _worldsCompleted;
    public ExpLevelAchievement[] expLevelReached => _expLevelReached;

    /// <summary>
    /// A world achievement must name a world of the game; a level achievement needs the level-up
    /// module.
    /// </summary>
    public IEnumerable<ErrorMsg> validate(
      ImmutableList<WorldBinding> worldBindings, Option<LevelUpModule> levelUpModuleOpt
    ) {
      foreach (var achievement in _worldsCompleted) {
        if (!worldBindings.Contains(achievement.world))
          yield return new ErrorMsg($"World achievement {achievement.gpsId} is for a world that is not in the game: {achievement.world}");
      }
      if (_expLevelReached.Length > 0 && levelUpModuleOpt.isNone)
        yield return new ErrorMsg("Experience level achievements are set but the game has no level up module");
    }
  }
}
