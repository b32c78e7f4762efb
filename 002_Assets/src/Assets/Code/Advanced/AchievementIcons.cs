/*
 * A ScriptableObject asset that holds achievement icon sprites and returns the sprite for an
 * achievement type.
 */
using System;
using UnityEngine;

namespace Assets.Code.Advanced {
  public class AchievementIcons : ScriptableObject {
    public Sprite backFlip, frontFlip, star, time, levelFinished, perfect;

    public Sprite iconByType(WorldBinding.AchievementType type) {
      switch (type) {
        case WorldBinding.AchievementType.BACKFLIPS:
          return backFlip;
        case WorldBinding.AchievementType.FRONTFLIPS:
          return frontFlip;
        case WorldBinding.AchievementType.STAR:
          return star;
        case WorldBinding.AchievementType.TIME:
          return time;
        // Any type other than the four handled above throws instead of returning a sprite.
        default:
          throw new ArgumentOutOfRangeException(nameof(type), type, null);
      }
    }
  }
}
