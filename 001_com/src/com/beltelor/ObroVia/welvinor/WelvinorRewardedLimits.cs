/*
 * Tracks, per rewarded placement, how many videos were watched on the current local day and when,
 * and compares that count with a daily cap. PlacementShownModel is the immutable day-and-count
 * record with its serializer. RewardedLimit binds a stored record to a cap. WelvinorRewardedLimits
 * builds these on demand from a cap lookup and caches one per placement key in a static
 * dictionary.
 */
using System;
using System.Collections.Generic;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.ObroVia.AdNetworks;

namespace com.beltelor.ObroVia.welvinor {
  public struct PlacementShownModel : IEquatable<PlacementShownModel> {
    readonly DateTime lastTimeWasShown;
    readonly uint timesShown;

    /// <summary>
    /// Starting record: the MinValue date never matches today, so the first show begins a fresh
    /// count.
    /// </summary>
    public static PlacementShownModel a => new PlacementShownModel(
      DateTime.MinValue, 0
    );

    /// <summary>
    /// Resets to 1 when the last show was on an earlier local day, otherwise increments; for
    /// example, two shows today become 3, while two shows yesterday become 1.
    /// </summary>
    public PlacementShownModel watched() => new PlacementShownModel(
      DateTime.Now, 
      lastTimeWasShown.Date != DateTime.Now.Date ? 1 : timesShown + 1
    );

    /// <summary>
    /// Reached only when the last show was today and timesShown is at least count. For example,
    /// count 3 with 3 shows today is reached, and any total from an earlier day is not. With count
    /// 0, the first show of a day is still allowed.
    /// </summary>
    public bool limitReached(uint count) =>
      lastTimeWasShown.Date == DateTime.Now.Date && 
      !(timesShown < count);

    /// <summary>
    /// Stores the date followed by the unsigned count and rebuilds the record from them in the same
    /// order.
    /// </summary>
    public static ISerializedRW<PlacementShownModel> rw => 
      SerializedRW.and(
        SerializedRW.dateTime, SerializedRW.uInteger,
        (a, b) => new PlacementShownModel(a, b), p => p.lastTimeWasShown,
        p => p.timesShown
      );

    public PlacementShownModel(DateTime lastTimeWasShown, uint timesShown) {
      this.lastTimeWasShown = lastTimeWasShown;
      this.timesShown = timesShown;
    }

    public override string ToString() =>
      $"{nameof(PlacementShownModel)}(" +
      $"{nameof(lastTimeWasShown)}: {lastTimeWasShown}, " +
      $"{nameof(timesShown)}: {timesShown})";

    public override int GetHashCode() {
      unchecked {
        var hashCode = 0;
        hashCode = (hashCode * 397) ^ lastTimeWasShown.GetHashCode();
        hashCode = (hashCode * 397) ^ (int) timesShown;
        return hashCode;
      }
    }

    public bool Equals(PlacementShownModel other) =>
      lastTimeWasShown.Equals(other.lastTimeWasShown) && 
      timesShown == other.timesShown;

    public override bool Equals(object obj) => 
      obj != null && obj is PlacementShownModel && 
      Equals((PlacementShownModel) obj);

    public static bool operator ==(
      PlacementShownModel left, PlacementShownModel right
    ) => left.Equals(right);

    public static bool operator !=(
      PlacementShownModel left, PlacementShownModel right
    ) => !left.Equals(right);
  }

  public struct RewardedLimit : IEquatable<RewardedLimit> {
    public readonly PrefVal<PlacementShownModel> placementModel;
    readonly uint dailyLimit;

    /// <summary>
    /// Reads the persisted record on every access, so it reflects writes made by videoWatched.
    /// </summary>
    public bool limitReached => placementModel.value.limitReached(dailyLimit);

    /// <summary>
    /// Writes the advanced record back into the persisted value, which also notifies observers of
    /// placementModel.
    /// </summary>
    public void videoWatched() => placementModel.value = placementModel.value.watched();
    
    public RewardedLimit(PrefVal<PlacementShownModel> placementModel, uint dailyLimit) {
      this.placementModel = placementModel;
      this.dailyLimit = dailyLimit;
    }

    public override string ToString() =>
      $"{nameof(RewardedLimit)}("+
      $"{nameof(placementModel)}: {placementModel}, " +
      $"{nameof(dailyLimit)}: {dailyLimit})";

    public override int GetHashCode() {
      unchecked {
        var hashCode = 0;
        hashCode = (hashCode * 397) ^ (placementModel?.GetHashCode() ?? 0);
        hashCode = (hashCode * 397) ^ (int)dailyLimit;
        return hashCode;
      }
    }

    public bool Equals(RewardedLimit other) =>
      placementModel.Equals(other.placementModel) && 
      dailyLimit == other.dailyLimit;

    public override bool Equals(object obj) => 
      obj != null && obj is RewardedLimit && Equals((RewardedLimit) obj);

    public static bool operator ==(
      RewardedLimit left, RewardedLimit right
    ) => left.Equals(right);

    public static bool operator !=(
      RewardedLimit left, RewardedLimit right
    ) => !left.Equals(right);
  }

  public class WelvinorRewardedLimits {
    readonly Fn<RewardedPlacement, Option<uint>> getDailyLimit;

    /// <summary>
    /// Because this is static, entries are shared by all instances. The first lookup for a
    /// placement key fixes its result, including an empty one, no matter which instance's
    /// getDailyLimit ran.
    /// </summary>
    static readonly Dictionary<string, Option<RewardedLimit>> cache =
      new Dictionary<string, Option<RewardedLimit>>();

    public WelvinorRewardedLimits(
      Fn<RewardedPlacement, Option<uint>> getDailyLimit
    ) {
      this.getDailyLimit = getDailyLimit;
    }

    public Option<RewardedLimit> getLimit(RewardedPlacement placement) => 
      cache.getOrUpdate(
        placement.value,
        () => {
          // Called at most once per placement key; an empty result means that placement has no
          // cap.
          var limit = getDailyLimit(placement);
          return limit.map(
            l => new RewardedLimit(
              PrefVal.player.custom(
                $"rewarded-cap-{placement.value}", PlacementShownModel.a,      
                PlacementShownModel.rw
              ), l
            )
          );
        }
      );
  }
}
