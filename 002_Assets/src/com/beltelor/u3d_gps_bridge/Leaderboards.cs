/*
 * Serializable pair of leaderboard id options, one for the highest coin balance and one for
 * lifetime coins earned, filled in through the inspector.
 */
using System;
using AdvancedInspector;
using com.beltelor.ObroVia.u3d_gps_bridge;
using JetBrains.Annotations;
using UnityEngine;

namespace com.beltelor.u3d_gps_bridge {
  [Serializable]
  public struct Leaderboards {
    [SerializeField, NotNull, Help(HelpType.Info, "Maximum amount of coins which player had or have to spend.")]
    LeaderboardIdOption _maxCoinsId;
    [SerializeField, NotNull, Help(HelpType.Info, "Coins accumulated over lifetime. If player spends his coins we do not decrease this number.")]
    LeaderboardIdOption _totalCoinsOverLifetimeId;

    /// <summary>
    /// Both properties are get-only, so the ids can be set only through serialized data.
    /// </summary>
    [NotNull] public LeaderboardIdOption maxCoinsId { get { return _maxCoinsId; } }
    [NotNull] public LeaderboardIdOption totalCoinsOverLifetimeId { get { return _totalCoinsOverLifetimeId; } }
  }
}
