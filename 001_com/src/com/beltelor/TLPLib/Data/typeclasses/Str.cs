using System.Collections.Generic;
using System.Globalization;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.TLPLib.Data.typeclasses {
  /// <summary>Something that knows how to write itself as a string.</summary>
  public interface IStr {
    string asString();
  }

  /// <summary>How to turn an A into a string.</summary>
  public interface Str<in A> {
    string asString(A a);
  }

  public static class Str {
    public class LambdaStr<A> : Str<A> {
      readonly Fn<A, string> _asString;
      public LambdaStr(Fn<A, string> asString) { _asString = asString; }
      public string asString(A a) => _asString(a);
    }

    public static string s<A>(this A value, Str<A> str) => str.asString(value);

    public static string s(string v) => v;
    public static string s(int v) => v.ToString(CultureInfo.InvariantCulture);
    public static string s(uint v) => v.ToString(CultureInfo.InvariantCulture);
    public static string s(long v) => v.ToString(CultureInfo.InvariantCulture);
    public static string s(bool v) => v ? "true" : "false";
    public static string s(Url v) => v.url;
    public static string s(Age v) => s(v.value);
    public static string s(IStr v) => v.asString();
    public static string s(Duration v) => v.ToString();
  }

  /// <summary>The same as extension methods: `5.s()`.</summary>
  public static class StrExts {
    public static string s(this string v) => Str.s(v);
    public static string s(this int v) => Str.s(v);
    public static string s(this long v) => Str.s(v);
    public static string s(this bool v) => Str.s(v);
    public static string s(this Url v) => Str.s(v);
    public static string s(this Age v) => Str.s(v);
    public static string s(this Duration v) => Str.s(v);
  }

  /// <summary>A number-like type: ordered (the debug console asks for one with its number settings).</summary>
  public interface Numeric<A> : Comparable<A> {
  }

  /// <summary>How to order As.</summary>
  public interface Comparable<in A> : IComparer<A> {}

  public static class Comparable {
    sealed class Default<A> : Comparable<A> {
      public int Compare(A x, A y) => Comparer<A>.Default.Compare(x, y);
    }

    public static readonly Comparable<int> integer = new Default<int>();
    public static readonly Comparable<float> float_ = new Default<float>();
  }
}
