using System;
using System.Collections.Generic;

namespace com.beltelor.TLPLib.Data {
  /// <summary>Whole numbers from `from` to `to`, both included.</summary>
  [Serializable]
  public struct Range {
    [UnityEngine.SerializeField] int _from, _to;

    public Range(int from, int to) {
      _from = from;
      _to = to;
    }

    public int from => _from;
    public int to => _to;

    /// <summary>A random number in the range.</summary>
    public int random => UnityEngine.Random.Range(_from, _to + 1);
    /// <summary>The number that lies the given part of the way from `from` to `to`, rounded.</summary>
    public int this[Percentage p] => _from + (int) Math.Round((_to - _from) * p.value);
    public override string ToString() => $"({nameof(Range)}({_from} to {_to}))";
  }

  /// <summary>Unsigned whole numbers from `from` to `to`, both included.</summary>
  [Serializable]
  public struct URange {
    [UnityEngine.SerializeField] uint _from, _to;

    /// <summary>A random number in the range.</summary>
    public uint random => (uint) UnityEngine.Random.Range((long) _from, (long) _to + 1);
    public override string ToString() => $"({nameof(URange)}({_from} to {_to}))";
  }

  /// <summary>Floats from `from` to `to`, both included.</summary>
  [Serializable]
  public struct FRange {
    [UnityEngine.SerializeField] float _from, _to;

    public FRange(float from, float to) {
      _from = from;
      _to = to;
    }

    public float from => _from;
    public float to => _to;

    /// <summary>A random number in the range.</summary>
    public float random => UnityEngine.Random.Range(_from, _to);

    /// <summary>from, from + step, ... up to to.</summary>
    public IEnumerable<float> by(float step) {
      // Counting steps instead of adding them keeps float errors from piling up.
      var count = (int) Math.Floor((_to - _from) / step + 1e-4f);
      for (var idx = 0; idx <= count; idx++) yield return _from + step * idx;
    }

    public override string ToString() => $"({nameof(FRange)}({_from} to {_to}))";
  }

  public static class RangeExts {
    /// <summary>The range of valid indexes of the collection.</summary>
    public static Range indexRange<A>(this IReadOnlyCollection<A> collection) => new Range(0, collection.Count - 1);
  }
}
