/*
 * Holds a single flag saying whether a spinner should show. Values merge with + and compare by
 * that flag alone, through both the struct's own equality and a separate comparer.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace com.beltelor.ObroVia {
  public struct BlockUI : IEquatable<BlockUI> {
    public readonly bool showSpinner;

    public BlockUI(bool showSpinner) {
      this.showSpinner = showSpinner;
    }

    public override string ToString() =>
      $"{nameof(BlockUI)}[" + $"{nameof(showSpinner)}: {showSpinner}" + "]";

    /// <summary>
    /// Merging is an OR: new BlockUI(false) + new BlockUI(true) gives showSpinner true, and only
    /// two false operands give false.
    /// </summary>
    public static BlockUI operator +(BlockUI a, BlockUI b) =>
      new BlockUI(a.showSpinner || b.showSpinner);

    public bool Equals(BlockUI other) =>
      showSpinner == other.showSpinner;

    public override bool Equals(object obj) {
      if (obj == null) return false;
      // A boxed BlockUI is unpacked and handed to the typed Equals. Any other type gives false.
      return obj is BlockUI other && Equals(other);
    }

    public override int GetHashCode() =>
      showSpinner.GetHashCode();

    public static bool operator ==(BlockUI left, BlockUI right) => left.Equals(right);
    public static bool operator !=(BlockUI left, BlockUI right) => !left.Equals(right);

    public static IEqualityComparer<BlockUI> showSpinnerComparer { get; } =
      new ShowSpinnerEqualityComparer();

    /// <summary>
    /// Gives the same results as the struct's own Equals and GetHashCode, since the flag is the
    /// only field.
    /// </summary>
    sealed class ShowSpinnerEqualityComparer : IEqualityComparer<BlockUI> {
      public bool Equals(BlockUI x, BlockUI y) => 
        x.showSpinner == y.showSpinner;

      public int GetHashCode(BlockUI obj) => 
        obj.showSpinner.GetHashCode();
    }
  }
}
