using System;

namespace com.beltelor.TLPLib.Data {
  /// <summary>A random number generator with no hidden state: each call gives the value and the
  /// generator to use next (xorshift64*).</summary>
  [Serializable]
  public struct Rng {
    [Serializable]
    public struct Seed {
      public readonly ulong seed;
      public Seed(ulong seed) { this.seed = seed; }
      public override string ToString() => $"{nameof(Seed)}({seed})";
    }

    [UnityEngine.SerializeField] ulong state;

    public Rng(Seed seed) {
      // A zero state would make xorshift give zeroes forever.
      state = seed.seed == 0 ? 0x9E3779B97F4A7C15UL : seed.seed;
    }

    public static Seed nowSeed => new Seed((ulong) DateTime.Now.Ticks);
    public static Rng now => new Rng(nowSeed);

    public ulong nextULong(out Rng newState) {
      var x = state;
      x ^= x >> 12;
      x ^= x << 25;
      x ^= x >> 27;
      newState = new Rng { state = x };
      return x * 0x2545F4914F6CDD1DUL;
    }

    public bool nextBool(out Rng newState) => (nextULong(out newState) >> 63) == 1;

    /// <summary>A float from 0 included to 1 excluded.</summary>
    public float nextFloat(out Rng newState) => (nextULong(out newState) >> 40) / (float) (1 << 24);

    public int nextInt(out Rng newState) => (int) (nextULong(out newState) >> 33);

    public int nextIntInRange(Range range, out Rng newState) {
      var width = (ulong) ((long) range.to - range.from + 1);
      return (int) (range.from + (long) (nextULong(out newState) % width));
    }

    public float nextFloatInRange(FRange range, out Rng newState) =>
      range.from + (range.to - range.from) * nextFloat(out newState);

    public override string ToString() => $"{nameof(Rng)}({state})";
  }

  /// <summary>The same calls, handing the generator back through the same variable.</summary>
  public static class RngExts {
    public static bool nextBool(this Rng rng, ref Rng newState) => rng.nextBool(out newState);
    public static int nextInt(this Rng rng, ref Rng newState) => rng.nextInt(out newState);
    public static int nextIntInRange(this Rng rng, Range range, ref Rng newState) => rng.nextIntInRange(range, out newState);
    public static float nextFloatInRange(this Rng rng, FRange range, ref Rng newState) =>
      rng.nextFloatInRange(range, out newState);
  }

  /// <summary>A generator that the inspector can seed, or that is seeded by the clock.</summary>
  [Serializable]
  public class RngOption {
    [UnityEngine.SerializeField] bool useSeed;
    [UnityEngine.SerializeField] ulong seed;
    [NonSerialized] public Rng __rng;
    [NonSerialized] bool initialized;

    public Rng rng { get {
      if (!initialized) {
        __rng = useSeed ? new Rng(new Rng.Seed(seed)) : Rng.now;
        initialized = true;
      }
      return __rng;
    } }
  }
}
