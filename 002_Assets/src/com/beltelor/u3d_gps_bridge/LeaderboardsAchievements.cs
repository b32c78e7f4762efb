/*
 * A serializable bundle of the sign-in button binding, the leaderboards and achievements binding,
 * and the achievement and leaderboard data. Its validate method checks these against the world
 * bindings and the optional level-up module.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code;
using Assets.Code.Experience;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.unity_serialization;
using JetBrains.Annotations;
using System.Collections.Immutable;
using UnityEngine;
using Object = UnityEngine.Object;

namespace com.beltelor.u3d_gps_bridge {
  [Serializable]
  public class LeaderboardsAchievements {
#pragma warning disable 649
    [SerializeField, NotNull] private GpsSignInButtonBinding _signInButtonBinding;
    [SerializeField, NotNull] private LeaderboardsAchievementsBinding _binding;
    [SerializeField, NotNull] private Achievements _achievements;
    [SerializeField]          private Leaderboards _leaderboards;
#pragma warning restore 649

    /// <summary>
    /// Both validate calls run immediately. The binding's errors come before the achievements'
    /// errors, and each message text s is rewrapped as an ErrorMsg tied to containingComponent, so
    /// errors are reported against the component holding this bundle.
    /// </summary>
    public IEnumerable<ErrorMsg> validate(
      ImmutableList<WorldBinding> worldBindings, Option<LevelUpModule> levelUpModuleOpt, Object containingComponent
    ) {
      return
        binding.validate(_achievements, _leaderboards)
        .Concat(_achievements.validate(worldBindings, levelUpModuleOpt))
        .Select(error => new ErrorMsg(error.s, containingComponent));
    }

    public GpsSignInButtonBinding signInButtonBinding { get { return _signInButtonBinding; } }
    public LeaderboardsAchievementsBinding binding { get { return _binding; } }
    public Achievements achievements { get { return _achievements; } }
    public Leaderboards leaderboards { get { return _leaderboards; } }
  }

  /// <summary>
  /// A non-generic subclass of UnityOption that lets an optional bundle be kept in a serialized
  /// field.
  /// </summary>
  [Serializable] public class LeaderboardsAchievementsOption : UnityOption<LeaderboardsAchievements> {
    public LeaderboardsAchievementsOption(Option<LeaderboardsAchievements> value) : base(value) { }
  }
}
