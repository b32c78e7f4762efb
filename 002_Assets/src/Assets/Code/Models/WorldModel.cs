using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Cars;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.tlpiab;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace Assets.Code.Models {
  /// <summary>
  /// The player's state in one world: how many levels are done, the achievements won in them,
  /// whether the world is open (for good, for this session, for a while or bought) and its cars.
  /// </summary>
  public class WorldModel {
    /// <summary>The world's cars, in the order the world lists them.</summary>
    public sealed class Cars : IEnumerable<CarsSkinModel> {
      public readonly ImmutableArray<CarsSkinModel> value;
      public Cars(ImmutableArray<CarsSkinModel> value) { this.value = value; }
      public IEnumerator<CarsSkinModel> GetEnumerator() => ((IEnumerable<CarsSkinModel>) value).GetEnumerator();
      IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Achievements of a level, in the order <see cref="getCompletedAchievements"/> gives them.</summary>
    const int ACHIEVEMENTS_PER_LEVEL = 4;

    public readonly WorldBinding binding;
    public readonly IRxRef<int> levelsCompleted;
    public readonly IRxVal<bool> worldIsCompleted;
    public readonly IRxVal<bool> isUnlocked;
    public readonly IRxVal<int> totalStars;
    public readonly Option<IAPState> purchaseInfoOpt;
    public readonly Cars carsSkinModels;

    readonly PrefVal<bool> unlockedPermanently;
    readonly PrefVal<DateTime> unlockedUntil;
    readonly IRxRef<bool> unlockedTemporarily = RxRef.a(false);
    readonly IRxRef<bool> timedUnlockActive = RxRef.a(false);
    readonly PrefVal<ImmutableHashSet<string>> achievements;

    public WorldModel(
      Option<IAPStateProvider> iab, WorldBinding binding, LORVARELAnalytics analytics,
      CarsSkinModel.Factory createModel
    ) {
      this.binding = binding;
      var prefix = binding.prefix;
      levelsCompleted = PrefVal.player.integer($"{prefix}-levels-completed", 0);
      worldIsCompleted = levelsCompleted.map(completed => completed >= binding.numberOfLevels);
      unlockedPermanently = PrefVal.player.boolean($"{prefix}-unlocked");
      unlockedUntil = PrefVal.player.dateTime($"{prefix}-unlocked-until", DateTime.MinValue);
      achievements = PrefVal.player.hashSet($"{prefix}-achievements", SerializedRW.str);
      totalStars = achievements.map(set => set.Count);
      purchaseInfoOpt = iab.flatMap(provider => binding.iap.map(provider.getState));
      carsSkinModels = new Cars(binding.cars.a.Select(car => createModel(car)).ToImmutableArray());

      var purchased = purchaseInfoOpt.fold(RxVal.cached(false), state => state.isPurchasedBool());
      isUnlocked = RxValOps.zip(
        unlockedPermanently, unlockedTemporarily, timedUnlockActive, purchased,
        (permanent, temporary, timed, bought) => permanent || temporary || timed || bought
      );

      // A timed unlock saved by an earlier session goes on until its time is up.
      var remaining = unlockedUntil.value - DateTime.Now;
      if (remaining > TimeSpan.Zero) startTimedUnlock((float) remaining.TotalSeconds);
    }

    public string name => binding.worldName;

    /// <summary>Levels are played in order: a level can be played once the ones before it are done.</summary>
    public bool canPlayLevel(LevelId levelId) =>
      isUnlocked.value && levelId.value <= levelsCompleted.value && levelId.value < binding.numberOfLevels;

    /// <summary>The level's three stars and its special achievement.</summary>
    public Tpl<bool, bool, bool, bool> getCompletedAchievements(LevelId levelId) {
      var set = achievements.value;
      bool has(int idx) => set.Contains(achievementKey(levelId, idx));
      return F.t(has(0), has(1), has(2), has(3));
    }

    /// <summary>Gives every achievement of every level.</summary>
    public void unlockAdditionalStars() {
      var builder = achievements.value.ToBuilder();
      for (var level = 0; level < binding.numberOfLevels; level++)
        for (var idx = 0; idx < ACHIEVEMENTS_PER_LEVEL; idx++)
          builder.Add(achievementKey(new LevelId(level), idx));
      achievements.value = builder.ToImmutable();
    }

    /// <summary>A won level's three stars.</summary>
    public void addStars(LevelId levelId) =>
      achievements.value = achievements.value.Union(Enumerable.Range(0, 3).Select(idx => achievementKey(levelId, idx)));

    static string achievementKey(LevelId levelId, int idx) => $"{levelId.value}:{idx}";

    /// <summary>A car can be driven once it is unlocked, or when it is one of the world's default cars.</summary>
    public bool isCarUnlocked(CarBinding car) {
      var idx = carsSkinModels.value.IndexOf(carsSkinModels.value.FirstOrDefault(m => m.binding == car));
      return idx >= 0 && (carsSkinModels.value[idx].isUnlocked.value || idx < binding.unlockedCarCount);
    }

    /// <summary>The cars that have to be unlocked: all but the world's default ones.</summary>
    public IEnumerable<CarsSkinModel> carsSkinModelsWithoutDefaultCars =>
      carsSkinModels.value.Skip(binding.unlockedCarCount);

    /// <summary>Opens the world for good.</summary>
    public void unlockPermanently() => unlockedPermanently.value = true;

    /// <summary>Opens the world until the game is closed.</summary>
    public void unlockTemporary() => unlockedTemporarily.value = true;

    /// <summary>Opens the world for this many seconds, also across restarts of the game.</summary>
    public void unlockTimed(float seconds) {
      unlockedUntil.value = DateTime.Now.AddSeconds(seconds);
      startTimedUnlock(seconds);
    }

    void startTimedUnlock(float seconds) {
      timedUnlockActive.value = true;
      var until = unlockedUntil.value;
      ASync.WithDelay(seconds, () => {
        // A later unlockTimed moved the end; its own delay closes the world.
        if (unlockedUntil.value == until) timedUnlockActive.value = false;
      });
    }

    public override string ToString() => $"{nameof(WorldModel)}({name})";
  }
}
