using System;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Models {
  /// <summary>Index of a level in its world, from 0.</summary>
  public struct LevelId : IEquatable<LevelId> {
    public readonly int value;

    public LevelId(int value) { this.value = value; }

    public override string ToString() => $"{nameof(LevelId)}({value})";
    public bool Equals(LevelId other) => value == other.value;
    public override bool Equals(object obj) => obj is LevelId other && Equals(other);
    public override int GetHashCode() => value;
  }

  /// <summary>
  /// An extra (bonus) level of a world: the key its saved state is kept under, and how many gems
  /// can be collected in it, if any.
  /// </summary>
  public struct ExtraLevelId : IEquatable<ExtraLevelId> {
    public readonly string prefKey;
    public readonly Option<uint> maybeCollectableGems;

    public ExtraLevelId(string prefKey, Option<uint> maybeCollectableGems) {
      this.prefKey = prefKey;
      this.maybeCollectableGems = maybeCollectableGems;
    }

    public override string ToString() =>
      $"{nameof(ExtraLevelId)}({nameof(prefKey)}: {prefKey}, {nameof(maybeCollectableGems)}: {maybeCollectableGems})";
    public bool Equals(ExtraLevelId other) =>
      string.Equals(prefKey, other.prefKey) && maybeCollectableGems.Equals(other.maybeCollectableGems);
    public override bool Equals(object obj) => obj is ExtraLevelId other && Equals(other);
    public override int GetHashCode() {
      unchecked {
        return ((prefKey != null ? prefKey.GetHashCode() : 0) * 397) ^ maybeCollectableGems.GetHashCode();
      }
    }
  }

  /// <summary>Names a world in saved data.</summary>
  public struct WorldId : IEquatable<WorldId> {
    public readonly string value;

    public WorldId(string value) { this.value = value; }

    public override string ToString() => $"{nameof(WorldId)}({value})";
    public bool Equals(WorldId other) => string.Equals(value, other.value);
    public override bool Equals(object obj) => obj is WorldId other && Equals(other);
    public override int GetHashCode() => value != null ? value.GetHashCode() : 0;
  }
}
