/*
 * Holds a coin reward as its options plus an optional count of coins collected in a level,
 * compared by value.
 */
using static Assets.Code.Level;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Models {
  public class CoinsReward : System.IEquatable<CoinsReward> {
    public readonly CoinsRewardOptions options; // All options for the reward
    /// <summary>
    /// May be none; two rewards match on this field only if both are none or both hold the same
    /// count.
    /// </summary>
    public readonly Option<uint> coinsCollectedInLevelOpt;

    public CoinsReward(CoinsRewardOptions options, Option<uint> coinsCollectedInLevelOpt) {
      this.options = options;
      this.coinsCollectedInLevelOpt = coinsCollectedInLevelOpt;
    }

    /// <summary>
    /// Computed as h(options) * 397 ^ h(coins), using 0 for null options; multiplication binds
    /// before XOR.
    /// </summary>
    public override int GetHashCode() => unchecked(
      ( options != null ? options.GetHashCode() : 0 ) * 397 ^ coinsCollectedInLevelOpt.GetHashCode()
    );

    public bool Equals(CoinsReward other) {
      if (ReferenceEquals(other, null)) return false;
      if (ReferenceEquals(this, other)) return true;
      return options.Equals(other.options) && coinsCollectedInLevelOpt.Equals(other.coinsCollectedInLevelOpt);
    }

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      return obj is CoinsReward && Equals((CoinsReward)obj);
    }
    
    /// <summary>
    /// object.Equals handles null on either side before calling Equals, so two null rewards compare
    /// equal.
    /// </summary>
    public static bool operator ==(CoinsReward left, CoinsReward right) => object.Equals(left, right);
    public static bool operator !=(CoinsReward left, CoinsReward right) => !object.Equals(left, right);

    public override string ToString() =>
      $"CoinsReward(options: {options}, coinsCollectedInLevelOpt: {coinsCollectedInLevelOpt})";
  }
}
