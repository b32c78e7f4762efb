using System;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.GameType;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code.Models {
  /// <summary>The player's saved state of the car game beyond the currencies: daily rewards and free lottery boxes.</summary>
  public class FKRsStateModel {
    public readonly DailyRewardsModel dailyRewardsModel = new DailyRewardsModel();
    public readonly GameFreeBoxesModel gameFreeBoxes = new GameFreeBoxesModel();

    public FKRsStateModel(LORVARELAnalytics analytics) {}
  }

  /// <summary>
  /// Free lottery boxes the player owns. As with currencies, the shown count can lag behind the
  /// saved one while an animation brings a box in.
  /// </summary>
  public class GameFreeBoxesModel {
    readonly PrefVal<int> saved = PrefVal.player.integer("free-boxes", 0);
    readonly IRxRef<int> view;

    public GameFreeBoxesModel() { view = RxRef.a(saved.value); }

    public IRxVal<int> rxBoxes => view;

    public int savedBoxes {
      get => saved.value;
      set => saved.value = Mathf.Max(value, 0);
    }

    public int viewBoxes {
      get => view.value;
      set => view.value = Mathf.Max(value, 0);
    }

    /// <summary>Sets the saved and the shown count.</summary>
    public int boxes {
      get => savedBoxes;
      set { savedBoxes = value; viewBoxes = value; }
    }

    public bool isFreeBoxAvailable => savedBoxes > 0;
  }

  /// <summary>
  /// Daily rewards: one a day, claimed on consecutive days to grow the streak. Missing a day
  /// starts the streak over.
  /// </summary>
  public class DailyRewardsModel {
    /// <summary>Every this many days the reward is a lottery box, when car rewards are on and cars are left to win.</summary>
    const int BOX_EVERY_N_DAYS = 5;
    const int COINS_PER_STREAK_DAY = 50;

    public class DailyReward {
      public struct CoinReward { public readonly int amount; public CoinReward(int amount) { this.amount = amount; } }
      public struct BoxReward { public readonly int amount; public BoxReward(int amount) { this.amount = amount; } }

      public readonly Either<CoinReward, BoxReward> reward;
      public DailyReward(Either<CoinReward, BoxReward> reward) { this.reward = reward; }
      public override string ToString() => $"{nameof(DailyReward)}({reward})";
    }

    readonly PrefVal<int> savedStreak = PrefVal.player.integer("daily-rewards-streak", 0);
    readonly PrefVal<DateTime> lastClaimDay = PrefVal.player.dateTime("daily-rewards-last-claim", DateTime.MinValue);

    /// <summary>Days claimed in a row; 0 once a day was missed.</summary>
    public uint streakLength {
      get {
        var today = DateTime.Now.Date;
        var last = lastClaimDay.value.Date;
        return last == today || last == today.AddDays(-1) ? (uint) Math.Max(savedStreak.value, 0) : 0u;
      }
    }

    /// <summary>The start of the day after the last claim.</summary>
    public DateTime nextRewardAvailableAt => lastClaimDay.value == DateTime.MinValue
      ? DateTime.Now
      : lastClaimDay.value.Date.AddDays(1);

    public void claimReward() {
      var today = DateTime.Now.Date;
      if (lastClaimDay.value.Date == today) return;
      savedStreak.value = (int) streakLength + 1;
      lastClaimDay.value = today;
    }

    /// <summary>The reward of a day of the streak, counted from 1.</summary>
    public static DailyReward getDailyRewardByDay(
      int day, ImmutableArray<WorldModel> worlds, DailyCarRewardEnabled dailyCarRewardEnabled
    ) {
      var carsLeft = worlds.Any(w => w.carsSkinModelsWithoutDefaultCars.Any(car => !car.isUnlocked.value));
      if (dailyCarRewardEnabled.value && carsLeft && day % BOX_EVERY_N_DAYS == 0)
        return new DailyReward(Either<DailyReward.CoinReward, DailyReward.BoxReward>.Right(new DailyReward.BoxReward(1)));
      var tier = (day - 1) % BOX_EVERY_N_DAYS + 1;
      return new DailyReward(Either<DailyReward.CoinReward, DailyReward.BoxReward>.Left(
        new DailyReward.CoinReward(tier * COINS_PER_STREAK_DAY)
      ));
    }
  }
}
