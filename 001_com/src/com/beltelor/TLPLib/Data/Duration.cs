/*
 * Holds a length of time as a millisecond count, with conversions to and from seconds and
 * TimeSpan, int extensions, and arithmetic. Its single int field is what the engine serializes,
 * what serializedRW writes and what configParser reads, so all three share the millisecond unit.
 * Arithmetic and comparisons act directly on that count.
 */
using System;
using com.beltelor.TLPLib.Data.typeclasses;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.TLPLib.Data {
  /// <summary>A length of time, kept in milliseconds.</summary>
  [Serializable]
  public struct Duration : IEquatable<Duration>, IComparable<Duration> {
    public static readonly Duration zero = new Duration(0);

    /// <summary>Kept as the number of milliseconds.</summary>
    public static readonly ISerializedRW<Duration> serializedRW =
      SerializedRW.integer.map(ms => F.some(new Duration(ms)), d => d.millis);

    /// <summary>Read from a whole number of milliseconds, the unit a Duration is kept in.</summary>
    public static readonly Configuration.Config.Parser<object, Duration> configParser =
      Configuration.ConfigExts.map(Configuration.Config.intParser, (System.Func<int, Duration>) (ms => new Duration(ms)));

    public static readonly Numeric<Duration> numeric = new DurationNumeric();

    /// <summary>
    /// Gives the ordering to generic numeric code. It defers to CompareTo, so it orders by
    /// milliseconds.
    /// </summary>
    sealed class DurationNumeric : Numeric<Duration> {
      public int Compare(Duration x, Duration y) => x.CompareTo(y);
    }

    /// <summary>
    /// As an int, the count spans about ±24.8 days (2,147,483,647 ms).
    /// </summary>
    [UnityEngine.SerializeField] int _millis;

    public Duration(int millis) { _millis = millis; }
    /// <summary>
    /// The cast truncates toward zero, so 1.9 ms becomes 1.
    /// </summary>
    public Duration(TimeSpan timeSpan) : this((int) timeSpan.TotalMilliseconds) {}

    public int millis => _millis;
    /// <summary>
    /// 1500 ms gives 1.5f.
    /// </summary>
    public float seconds => _millis / 1000f;
    public TimeSpan toTimeSpan => TimeSpan.FromMilliseconds(_millis);

    public static Duration fromSeconds(int seconds) => new Duration(seconds * 1000);
    /// <summary>
    /// Rounded to the nearest millisecond, so 2.5f seconds gives 2500.
    /// </summary>
    public static Duration fromSeconds(float seconds) => new Duration((int) Math.Round(seconds * 1000));

    /// <summary>
    /// When both lengths are equal, this one is returned.
    /// </summary>
    public Duration max(Duration other) => _millis >= other._millis ? this : other;

    public static Duration operator +(Duration d1, Duration d2) => new Duration(d1._millis + d2._millis);
    public static Duration operator -(Duration d1, Duration d2) => new Duration(d1._millis - d2._millis);
    public static bool operator <(Duration d1, Duration d2) => d1._millis < d2._millis;
    public static bool operator >(Duration d1, Duration d2) => d1._millis > d2._millis;
    public static bool operator <=(Duration d1, Duration d2) => d1._millis <= d2._millis;
    public static bool operator >=(Duration d1, Duration d2) => d1._millis >= d2._millis;

    public static implicit operator TimeSpan(Duration d) => d.toTimeSpan;

    public bool Equals(Duration other) => _millis == other._millis;
    public override bool Equals(object obj) => obj is Duration other && Equals(other);
    public override int GetHashCode() => _millis;
    public int CompareTo(Duration other) => _millis.CompareTo(other._millis);

    public override string ToString() => $"{nameof(Duration)}({_millis}ms)";
  }

  public static class DurationExts {
    public static Duration millis(this int v) => new Duration(v);
    public static Duration seconds(this int v) => Duration.fromSeconds(v);
    public static Duration seconds(this float v) => Duration.fromSeconds(v);
    public static Duration second(this int v) => Duration.fromSeconds(v);
    public static Duration second(this float v) => Duration.fromSeconds(v);
    /// <summary>
    /// Hours go through seconds: 1.hour() is 3600 seconds, which is 3,600,000 ms.
    /// </summary>
    public static Duration hour(this int v) => Duration.fromSeconds(v * 3600);
    public static Duration toDuration(this TimeSpan ts) => new Duration(ts);
  }
}
