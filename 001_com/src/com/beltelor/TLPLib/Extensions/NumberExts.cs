/*
 * Converts numbers between types by clamping out-of-range values to the target's bounds rather
 * than wrapping them, gives a remainder that stays non-negative, and turns millisecond Unix
 * timestamps into UTC dates.
 */
using System;
using com.beltelor.TLPLib.Data;

namespace com.beltelor.TLPLib.Extensions {
  public static class UIntExts {
    public static int toIntClamped(this uint a) => a > int.MaxValue ? int.MaxValue : (int) a;
  }

  public static class IntExts {
    public static uint toUIntClamped(this int a) => a < 0 ? 0u : (uint) a;
    public static long toLong(this int a) => a;
    public static int modPositive(this int a, int b) {
      var r = a % b;
      // C# % keeps the dividend's sign, so -7 % 3 is -1, and adding b gives 2; for a positive b
      // the result always lies in 0 to b - 1.
      return r < 0 ? r + b : r;
    }
  }

  public static class FloatExts {
    public static int toIntClamped(this float a) =>
      a >= int.MaxValue ? int.MaxValue : a <= int.MinValue ? int.MinValue : (int) a;
  }

  public static class LongExts {
    public static DateTime fromUnixTimestampInMilliseconds(this long ms) =>
      DateTimeOffset.FromUnixTimeMilliseconds(ms).UtcDateTime;
  }

  public static class DateTimeExts {
    /// <summary>Whole seconds from the time until now.</summary>
    public static long secondsFromNow(this DateTime d) => (long) (DateTime.Now - d).TotalSeconds;
  }
}
