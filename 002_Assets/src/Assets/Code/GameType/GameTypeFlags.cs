/*
 * Three wrapper structs, each holding one bool, so a flag of one kind cannot be passed where
 * another is expected. Each compares and hashes by its bool. ToString prints the type name and the
 * value, for example "UseFirstTimeExperience(True)".
 */
using System;

namespace Assets.Code.GameType {
  /// <summary>Whether the game walks a new player through the first level.</summary>
  public struct UseFirstTimeExperience : IEquatable<UseFirstTimeExperience> {
    public readonly bool value;

    public UseFirstTimeExperience(bool value) { this.value = value; }

    public override string ToString() => $"{nameof(UseFirstTimeExperience)}({value})";
    public bool Equals(UseFirstTimeExperience other) => value == other.value;
    public override bool Equals(object obj) => obj is UseFirstTimeExperience other && Equals(other);
    /// <summary>
    /// bool.GetHashCode gives 1 for true and 0 for false, so each flag hashes to one of only two
    /// values.
    /// </summary>
    public override int GetHashCode() => value.GetHashCode();
  }

  /// <summary>Whether a daily reward can be a car.</summary>
  public struct DailyCarRewardEnabled : IEquatable<DailyCarRewardEnabled> {
    public readonly bool value;

    public DailyCarRewardEnabled(bool value) { this.value = value; }

    public override string ToString() => $"{nameof(DailyCarRewardEnabled)}({value})";
    public bool Equals(DailyCarRewardEnabled other) => value == other.value;
    public override bool Equals(object obj) => obj is DailyCarRewardEnabled other && Equals(other);
    /// <summary>
    /// Same pattern as the other flags: a true and a false value never compare equal.
    /// </summary>
    public override int GetHashCode() => value.GetHashCode();
  }

  /// <summary>Whether finishing a world's last level opens the next world.</summary>
  public struct UnlockNextWorldUponFinishingLastLevelOfCurrentWorld : IEquatable<UnlockNextWorldUponFinishingLastLevelOfCurrentWorld> {
    public readonly bool value;

    public UnlockNextWorldUponFinishingLastLevelOfCurrentWorld(bool value) { this.value = value; }

    public override string ToString() => $"{nameof(UnlockNextWorldUponFinishingLastLevelOfCurrentWorld)}({value})";
    public bool Equals(UnlockNextWorldUponFinishingLastLevelOfCurrentWorld other) => value == other.value;
    public override bool Equals(object obj) => obj is UnlockNextWorldUponFinishingLastLevelOfCurrentWorld other && Equals(other);
    /// <summary>
    /// Equality depends only on the wrapped bool, never on how the flag was built.
    /// </summary>
    public override int GetHashCode() => value.GetHashCode();
  }
}
