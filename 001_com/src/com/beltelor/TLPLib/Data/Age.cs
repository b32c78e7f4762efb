/*
 * Holds an age as a whole number of years, compared and hashed by that count. calculate derives it
 * from a birth date and a given moment, and returns an error text when the birth date lies in the
 * future.
 */
using System;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.TLPLib.Data {
  /// <summary>A person's age in whole years.</summary>
  [Serializable]
  public struct Age : IEquatable<Age>, IComparable<Age> {
    public static readonly Age _13 = new Age(13);

    public readonly uint value;

    public Age(uint value) { this.value = value; }

    /// <summary>Whole years from the date of birth to now; Left when the birth date is after now.</summary>
    public static Either<string, Age> calculate(DateTime dateOfBirth, DateTime now) {
      if (dateOfBirth > now) return Either<string, Age>.Left($"Date of birth {dateOfBirth} is after {now}");
      var years = now.Year - dateOfBirth.Year;
      // Subtracting years counts one too many until the birthday is reached. Someone born on day
      // 15 of month 6 gets 20 - 1 = 19 on day 14 of month 6 twenty years later, and 20 on day 15.
      if (now.Month < dateOfBirth.Month || (now.Month == dateOfBirth.Month && now.Day < dateOfBirth.Day)) years--;
      return Either<string, Age>.Right(new Age((uint) years));
    }

    public static bool operator <=(Age a, Age b) => a.value <= b.value;
    public static bool operator >=(Age a, Age b) => a.value >= b.value;

    public bool Equals(Age other) => value == other.value;
    public override bool Equals(object obj) => obj is Age other && Equals(other);
    public override int GetHashCode() => (int) value;
    public int CompareTo(Age other) => value.CompareTo(other.value);
    public override string ToString() => $"{nameof(Age)}({value})";
  }
}
