/*
 * Two settings types with value equality. GeneralGameSettings compares its banner screens as a set
 * and its offerwall screens as a map from screen to options, so order does not matter. Its hash
 * uses only counts and flags, which equal objects always share. GeneralGameSettingsKids is a small
 * struct compared field by field.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Screens.enums;

namespace Assets.Code.Configuration {
  /// <summary>Remote settings of ads and the start screen, common to all game types.</summary>
  public sealed class GeneralGameSettings : IEquatable<GeneralGameSettings> {
    public readonly bool alwaysRefreshBanner;
    public readonly ImmutableHashSet<ScreensEnum> showBannerScreens;
    /// <summary>
    /// The keys are the screens that may show the offerwall, and each value holds that screen's
    /// options.
    /// </summary>
    public readonly Dictionary<ScreensEnum, ShowOfferwallScreenOpts> showOfferwallScreens;
    public readonly bool startScreenMoreGamesEnabled, startScreenRateUsEnabled;

    public GeneralGameSettings(
      bool alwaysRefreshBanner, ImmutableHashSet<ScreensEnum> showBannerScreens,
      Dictionary<ScreensEnum, ShowOfferwallScreenOpts> showOfferwallScreens,
      bool startScreenMoreGamesEnabled, bool startScreenRateUsEnabled
    ) {
      this.alwaysRefreshBanner = alwaysRefreshBanner;
      this.showBannerScreens = showBannerScreens;
      this.showOfferwallScreens = showOfferwallScreens;
      this.startScreenMoreGamesEnabled = startScreenMoreGamesEnabled;
      this.startScreenRateUsEnabled = startScreenRateUsEnabled;
    }

    /// <summary>
    /// Prints only the offerwall keys, not their options. All three collections are read here, in
    /// Equals and in GetHashCode, so they must be non-null.
    /// </summary>
    public override string ToString() =>
      $"{nameof(GeneralGameSettings)}(" +
      $"{nameof(alwaysRefreshBanner)}: {alwaysRefreshBanner}, " +
      $"{nameof(showBannerScreens)}: [{string.Join(", ", showBannerScreens)}], " +
      $"{nameof(showOfferwallScreens)}: [{string.Join(", ", showOfferwallScreens.Keys)}], " +
      $"{nameof(startScreenMoreGamesEnabled)}: {startScreenMoreGamesEnabled}, " +
      $"{nameof(startScreenRateUsEnabled)}: {startScreenRateUsEnabled})";

    public bool Equals(GeneralGameSettings other) {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      // The maps are equal when their counts match and every key is found in the other map with a
      // value equal under object.Equals. For example, {A:x} against {A:x, B:y} fails on count, and
      // {A:x} against {B:x} fails on lookup.
      return alwaysRefreshBanner == other.alwaysRefreshBanner
        && showBannerScreens.SetEquals(other.showBannerScreens)
        && showOfferwallScreens.Count == other.showOfferwallScreens.Count
        && showOfferwallScreens.All(kv =>
          other.showOfferwallScreens.TryGetValue(kv.Key, out var v) && Equals(kv.Value, v))
        && startScreenMoreGamesEnabled == other.startScreenMoreGamesEnabled
        && startScreenRateUsEnabled == other.startScreenRateUsEnabled;
    }

    public override bool Equals(object obj) => Equals(obj as GeneralGameSettings);

    /// <summary>
    /// Builds the hash from collection counts rather than contents. For example, banner screens {A,
    /// B} and {B, A} both add 2, matching SetEquals, which treats them as equal.
    /// </summary>
    public override int GetHashCode() {
      unchecked {
        var hash = alwaysRefreshBanner.GetHashCode();
        hash = (hash * 397) ^ showBannerScreens.Count;
        hash = (hash * 397) ^ showOfferwallScreens.Count;
        hash = (hash * 397) ^ startScreenMoreGamesEnabled.GetHashCode();
        hash = (hash * 397) ^ startScreenRateUsEnabled.GetHashCode();
        return hash;
      }
    }
  }

  /// <summary>Remote settings of world unlocking in the kids' games.</summary>
  public struct GeneralGameSettingsKids : IEquatable<GeneralGameSettingsKids> {
    /// <summary>How long watching an ad opens a world, in seconds.</summary>
    public readonly float worldUnlockDuration;
    /// <summary>Opens one world a day for free.</summary>
    public readonly bool dayUnlocks;

    /// <summary>
    /// The unlock duration is a float in seconds and is stored without range checks.
    /// </summary>
    public GeneralGameSettingsKids(float worldUnlockDuration, bool dayUnlocks) {
      this.worldUnlockDuration = worldUnlockDuration;
      this.dayUnlocks = dayUnlocks;
    }

    public override string ToString() =>
      $"{nameof(GeneralGameSettingsKids)}({nameof(worldUnlockDuration)}: {worldUnlockDuration}, {nameof(dayUnlocks)}: {dayUnlocks})";
    /// <summary>
    /// float.Equals treats NaN as equal to NaN, so even a NaN duration equals itself.
    /// </summary>
    public bool Equals(GeneralGameSettingsKids other) =>
      worldUnlockDuration.Equals(other.worldUnlockDuration) && dayUnlocks == other.dayUnlocks;
    public override bool Equals(object obj) => obj is GeneralGameSettingsKids other && Equals(other);
    public override int GetHashCode() => unchecked((worldUnlockDuration.GetHashCode() * 397) ^ dayUnlocks.GetHashCode());
  }
}
