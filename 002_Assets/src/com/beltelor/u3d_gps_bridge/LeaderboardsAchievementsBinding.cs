using System.Collections.Generic;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.u3d_gps_bridge;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace com.beltelor.u3d_gps_bridge {
  using com.beltelor.TLPLib.Reactive;
  /// <summary>
  /// The panel of the game's Google Play leaderboards and achievements, opened from the main menu
  /// while the player is signed in. Each entry is shown only when the game has it.
  /// </summary>
  public class LeaderboardsAchievementsBinding : MonoBehaviour {
#pragma warning disable 649
    [SerializeField, NotNull] GameObject _panel;
    [SerializeField, NotNull] UIClickForwarder _close;
    [SerializeField, NotNull] GameObject _maxCoinsLeaderboard, _totalCoinsOverLifetimeLeaderboard, _achievements;
#pragma warning restore 649

    static bool hasAchievements(Achievements achievements) =>
      achievements.worldsCompleted.Length > 0 || achievements.expLevelReached.Length > 0;

    /// <summary>A panel with nothing to show is an error.</summary>
    public IEnumerable<ErrorMsg> validate(Achievements achievements, Leaderboards leaderboards) {
      if (
        leaderboards.maxCoinsId.value.isNone && leaderboards.totalCoinsOverLifetimeId.value.isNone
        && !hasAchievements(achievements)
      ) yield return new ErrorMsg($"{nameof(LeaderboardsAchievementsBinding)} has no leaderboards or achievements to show");
    }

    public class Init {
      readonly IRxRef<bool> _isActive = RxRef.a(false);
      /// <summary>Whether the panel is open.</summary>
      public IRxVal<bool> isActive => _isActive;

      /// <summary>The panel starts closed; it closes by its button and when the player is signed out.</summary>
      public Init(
        LeaderboardsAchievementsBinding binding, Leaderboards leaderboards, IGpsBinding gps,
        LORVARELAnalytics analytics
      ) {
        binding._maxCoinsLeaderboard.SetActive(leaderboards.maxCoinsId.value.isSome);
        binding._totalCoinsOverLifetimeLeaderboard.SetActive(leaderboards.totalCoinsOverLifetimeId.value.isSome);
        binding._achievements.SetActive(true);
        _isActive.subscribe(binding.gameObject, active => binding._panel.SetActive(active));
        binding._close.onClick.subscribe(binding.gameObject, _ => setActive(false));
        gps.signedIn.subscribe(binding.gameObject, signedIn => { if (!signedIn) setActive(false); });
      }

      public void setActive(bool active) => _isActive.value = active;
    }
  }
}
