using System;

namespace Assets.Code.Models {
  /// <summary>How a race ended for the player: the place, and whether it was good enough to win the level.</summary>
  public struct FinishData : IEquatable<FinishData> {
    /// <summary>From 1.</summary>
    public readonly uint place;
    public readonly bool isWinner;

    public FinishData(uint place, bool isWinner) {
      this.place = place;
      this.isWinner = isWinner;
    }

    public override string ToString() => $"{nameof(FinishData)}({nameof(place)}: {place}, {nameof(isWinner)}: {isWinner})";
    public bool Equals(FinishData other) => place == other.place && isWinner == other.isWinner;
    public override bool Equals(object obj) => obj is FinishData other && Equals(other);
    public override int GetHashCode() => unchecked(((int) place * 397) ^ isWinner.GetHashCode());
  }
}
