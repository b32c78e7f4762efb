/*
 * Leaderboard and achievement ids are set in the Unity inspector and compared by their id text, so
 * two assets holding the same id count as equal.
 */
using System;
using UnityEngine;

namespace com.beltelor.ObroVia.u3d_gps_bridge {
  /// <summary>A leaderboard's id in the Google Play Console.</summary>
  [Serializable]
  public class LeaderboardId : IEquatable<LeaderboardId> {
#pragma warning disable 649
    [SerializeField] string _id;
#pragma warning restore 649

    /// <summary>
    /// Gives false for null. Otherwise string.Equals compares the ids ordinally, so two unset
    /// (null) ids are equal.
    /// </summary>
    public bool Equals(LeaderboardId other) => !ReferenceEquals(other, null) && string.Equals(_id, other._id);
    public override bool Equals(object obj) => Equals(obj as LeaderboardId);
    /// <summary>
    /// Null ids hash to 0, in line with Equals treating them as equal.
    /// </summary>
    public override int GetHashCode() => _id != null ? _id.GetHashCode() : 0;
    public override string ToString() => $"{nameof(LeaderboardId)}({_id})";
  }

  /// <summary>An achievement's id in the Google Play Console.</summary>
  [Serializable]
  public class AchievementId : IEquatable<AchievementId> {
#pragma warning disable 649
    [SerializeField] string _id;
#pragma warning restore 649

    public bool Equals(AchievementId other) => !ReferenceEquals(other, null) && string.Equals(_id, other._id);
    public override bool Equals(object obj) => Equals(obj as AchievementId);
    public override int GetHashCode() => _id != null ? _id.GetHashCode() : 0;
    public override string ToString() => $"{nameof(AchievementId)}({_id})";
  }
}
