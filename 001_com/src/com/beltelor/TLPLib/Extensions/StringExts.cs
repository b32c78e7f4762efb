/*
 * Checks strings for null, empty and trimmable, cuts them to a length, joins an optional tail,
 * encodes UTF-8 bytes as Base64 and parses numbers and booleans. Each parser uses TryParse, so bad
 * text never throws: it returns Right with the value or Left with a message quoting the input and
 * the target type, ready for chaining through Either.
 */
using System;
using System.Globalization;
using System.Text;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.TLPLib.Extensions {
  public static class StringExts {
    public static bool isNullOrEmpty(this string s) => string.IsNullOrEmpty(s);
    /// <summary>
    /// Reading Length means a null string throws here, unlike isNullOrEmpty.
    /// </summary>
    public static bool isEmpty(this string s) => s.Length == 0;

    /// <summary>Whether trimming would change it.</summary>
    public static bool isTrimmable(this string s) => s.Length != s.Trim().Length;

    /// <summary>Some for a non-empty string (after trimming, if asked), None otherwise.</summary>
    public static Option<string> nonEmptyOpt(this string s, bool trim = false) {
      if (s == null) return Option<string>.None;
      // Trimming runs before the length check, so "  " gives None with trim set and Some("  ")
      // without it.
      if (trim) s = s.Trim();
      return s.Length == 0 ? Option<string>.None : F.some(s);
    }

    /// <summary>At most the given length, cut at the end (or at the start, with trimRight false).</summary>
    public static string trimTo(this string s, int length, bool trimRight = true) {
      if (s.Length <= length) return s;
      // With length 4, "abcdef" becomes "abcd" when cutting at the end and "cdef" when cutting at
      // the start.
      return trimRight ? s.Substring(0, length) : s.Substring(s.Length - length);
    }

    /// <summary>An ordinal StartsWith, without culture rules.</summary>
    public static bool StartsWithFast(this string s, string prefix) => s.StartsWith(prefix, StringComparison.Ordinal);

    /// <summary>This, and the other after the separator unless the other is empty.</summary>
    public static string joinOpt(this string s, string other, string separator) =>
      string.IsNullOrEmpty(other) ? s : s + separator + other;

    public static string toBase64(this string s) => Convert.ToBase64String(Encoding.UTF8.GetBytes(s));

    /// <summary>
    /// The invariant culture makes results the same on every device; NumberStyles.Integer allows
    /// surrounding whitespace and a leading sign but no group separators, so " -12 " is Right(-12)
    /// and "1,000" is Left.
    /// </summary>
    public static Either<string, int> parseInt(this string s) =>
      int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var v)
        ? Either<string, int>.Right(v) : Either<string, int>.Left($"Can't parse '{s}' as int");
    public static Either<string, uint> parseUInt(this string s) =>
      uint.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var v)
        ? Either<string, uint>.Right(v) : Either<string, uint>.Left($"Can't parse '{s}' as uint");
    /// <summary>
    /// NumberStyles.Float accepts a decimal point and an exponent, with '.' as the separator under
    /// the invariant culture, so "1.5e3" is Right(1500) but "1,5" is Left.
    /// </summary>
    public static Either<string, float> parseFloat(this string s) =>
      float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var v)
        ? Either<string, float>.Right(v) : Either<string, float>.Left($"Can't parse '{s}' as float");
    public static Either<string, double> parseDouble(this string s) =>
      double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var v)
        ? Either<string, double>.Right(v) : Either<string, double>.Left($"Can't parse '{s}' as double");
    /// <summary>
    /// bool.TryParse takes "true" or "false" in any letter case, so "True" is Right(true) while "1"
    /// is Left.
    /// </summary>
    public static Either<string, bool> parseBool(this string s) =>
      bool.TryParse(s, out var v) ? Either<string, bool>.Right(v) : Either<string, bool>.Left($"Can't parse '{s}' as bool");
  }
}
