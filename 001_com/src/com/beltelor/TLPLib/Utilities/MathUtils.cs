using com.beltelor.TLPLib.Extensions;

namespace com.beltelor.TLPLib.Utilities {
  public static class MathUtils {
    /// <summary>Maps value from the range [from1, to1] onto [from2, to2], linearly and unclamped.</summary>
    public static float remap(float value, float from1, float to1, float from2, float to2) =>
      from2 + (value - from1) / (to1 - from1) * (to2 - from2);

    /// <summary>a modulo b, always in [0, b) for a positive b: -1 mod 5 is 4.</summary>
    public static int modPositive(int a, int b) => a.modPositive(b);
  }
}
