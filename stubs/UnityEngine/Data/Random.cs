// Stand-in for the Unity engine: Random, a xorshift128 generator with Unity's seeding.
using System;

namespace UnityEngine {
  public static class Random {
    [Serializable]
    public struct State {
      [SerializeField] internal uint s0, s1, s2, s3;
    }

    static State s = seeded(Environment.TickCount);

    static State seeded(int seed) {
      var st = new State { s0 = (uint) seed };
      st.s1 = st.s0 * 1812433253u + 1; st.s2 = st.s1 * 1812433253u + 1; st.s3 = st.s2 * 1812433253u + 1;
      return st;
    }

    static uint next() {
      var t = s.s0 ^ (s.s0 << 11);
      s.s0 = s.s1; s.s1 = s.s2; s.s2 = s.s3;
      s.s3 = s.s3 ^ (s.s3 >> 19) ^ t ^ (t >> 8);
      return s.s3;
    }

    public static State state { get => s; set => s = value; }
    public static void InitState(int seed) => s = seeded(seed);

    public static float value => (next() & 0x7FFFFF) / (float) 0x7FFFFF;
    public static float Range(float min, float max) => min + (max - min) * value;
    public static int Range(int min, int max) =>
      min < max ? min + (int) (next() % (uint) (max - min)) : min > max ? min - (int) (next() % (uint) (min - max)) : min;
    public static Vector2 insideUnitCircle {
      get {
        var angle = Range(0, 2 * Mathf.PI); var r = Mathf.Sqrt(value);
        return new Vector2(Mathf.Cos(angle) * r, Mathf.Sin(angle) * r);
      }
    }
  }
}
