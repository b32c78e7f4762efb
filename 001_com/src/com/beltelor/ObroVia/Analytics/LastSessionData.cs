/*
 * Immutable pair of timestamps for the previous session, with copy-style setters and a serializer
 * that writes the bootup time and then the activity time. Equality and hashing compare both
 * timestamps.
 */
using System;
using com.beltelor.TLPLib.Data;

namespace com.beltelor.ObroVia.Analytics {
  /// <summary>When the last session started and when the player was last seen playing it.</summary>
  public struct LastSessionData : IEquatable<LastSessionData> {
    public readonly DateTime lastBootup, lastActivity;

    public LastSessionData(DateTime lastBootup, DateTime lastActivity) {
      this.lastBootup = lastBootup;
      this.lastActivity = lastActivity;
    }

    public static LastSessionData now {
      get {
        // Read once so both fields get the same instant; two DateTime.Now calls could differ.
        var now = DateTime.Now;
        return new LastSessionData(now, now);
      }
    }

    public LastSessionData withLastBootup(DateTime time) => new LastSessionData(time, lastActivity);
    public LastSessionData withLastActivity(DateTime time) => new LastSessionData(lastBootup, time);

    /// <summary>
    /// Field order matters for stored data: swapping the two readers would load bootup as activity.
    /// </summary>
    public static readonly ISerializedRW<LastSessionData> serializedRW = SerializedRW.and(
      SerializedRW.dateTime, SerializedRW.dateTime,
      (bootup, activity) => new LastSessionData(bootup, activity),
      d => d.lastBootup, d => d.lastActivity
    );

    public bool Equals(LastSessionData other) =>
      lastBootup.Equals(other.lastBootup) && lastActivity.Equals(other.lastActivity);
    public override bool Equals(object obj) => obj is LastSessionData && Equals((LastSessionData) obj);
    /// <summary>
    /// Multiplying by 397 before the XOR makes swapped pairs hash differently in most cases;
    /// unchecked lets the product wrap instead of throwing.
    /// </summary>
    public override int GetHashCode() { unchecked { return (lastBootup.GetHashCode() * 397) ^ lastActivity.GetHashCode(); } }

    public override string ToString() =>
      $"{nameof(LastSessionData)}({nameof(lastBootup)}: {lastBootup}, {nameof(lastActivity)}: {lastActivity})";
  }
}
