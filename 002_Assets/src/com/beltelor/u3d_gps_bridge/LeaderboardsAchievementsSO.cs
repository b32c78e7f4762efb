/*
 * Asset that holds one leaderboards-and-achievements option, set in the inspector and read through
 * a get-only property.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace com.beltelor.u3d_gps_bridge {
  public class LeaderboardsAchievementsSO : ScriptableObject {
    [SerializeField, NotNull]
    LeaderboardsAchievementsOption _leaderboardsAchievementsOpt;

    [NotNull] public LeaderboardsAchievementsOption leaderboardsAchievementsOpt {
      get { return _leaderboardsAchievementsOpt; }
    }
  }
}
