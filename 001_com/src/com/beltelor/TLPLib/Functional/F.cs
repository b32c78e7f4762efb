/*
 * Short factory functions for Option, Either, These, tuples, collections and lazy values, plus
 * small helpers meant to be passed as function arguments. Lazy values come in two forms: one
 * computed on first read and one that already holds its value. doTry turns an action's exception
 * into a failed Try instead of letting it escape.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.TLPLib.Logger;

namespace com.beltelor.TLPLib.Functional {
  /// <summary>Short constructors of the functional types and a few handy functions.</summary>
  public static class F {
    public static readonly Unit unit = Unit.instance;
    public static readonly Option.None none_ = new Option.None();

    public static Option<A> some<A>(A a) => new Option<A>(a);
    public static Option<A> none<A>() => Option<A>.None;
    /// <summary>
    /// Limited to class types so the null test is meaningful; a null reference gives None.
    /// </summary>
    public static Option<A> opt<A>(A a) where A : class => a == null ? Option<A>.None : new Option<A>(a);

    public static Either<A, B> left<A, B>(A a) => Either<A, B>.Left(a);
    public static Either<A, B> right<A, B>(B b) => Either<A, B>.Right(b);

    public static These<A, B> these<A, B>(A a, B b) => new These<A, B>(a, b);

    public static Tpl<P1, P2> t<P1, P2>(P1 p1, P2 p2) => new Tpl<P1, P2>(p1, p2);
    public static Tpl<P1, P2, P3> t<P1, P2, P3>(P1 p1, P2 p2, P3 p3) => new Tpl<P1, P2, P3>(p1, p2, p3);
    public static Tpl<P1, P2, P3, P4> t<P1, P2, P3, P4>(P1 p1, P2 p2, P3 p3, P4 p4) =>
      new Tpl<P1, P2, P3, P4>(p1, p2, p3, p4);

    public static KeyValuePair<K, V> kv<K, V>(K key, V value) => new KeyValuePair<K, V>(key, value);

    public static List<A> list<A>(params A[] args) => new List<A>(args);
    /// <summary>
    /// Dictionary.Add throws on a repeated key, so duplicate keys in the entries fail instead of
    /// overwriting each other.
    /// </summary>
    public static Dictionary<K, V> dict<K, V>(params Tpl<K, V>[] entries) {
      var d = new Dictionary<K, V>();
      foreach (var t in entries) d.Add(t._1, t._2);
      return d;
    }
    public static A[] emptyArray<A>() => Array.Empty<A>();
    public static ImmutableArray<A> iArrayFill<A>(int size, Fn<int, A> creator) {
      // The builder's capacity is exactly size, which MoveToImmutable requires: it throws if the
      // count differs from the capacity and otherwise hands over the buffer without copying it.
      var builder = ImmutableArray.CreateBuilder<A>(size);
      for (var idx = 0; idx < size; idx++) builder.Add(creator(idx));
      return builder.MoveToImmutable();
    }

    public static LazyVal<A> lazy<A>(Fn<A> func) => new LazyValImpl<A>(func);
    /// <summary>A lazy value that logs when it gets evaluated.</summary>
    public static LazyVal<A> loggedLazy<A>(string name, Fn<A> func) => new LazyValImpl<A>(() => {
      // Each message is built only when isDebug returns true, so the interpolation costs nothing
      // otherwise.
      if (Log.d.isDebug()) Log.d.debug($"{nameof(loggedLazy)}[{name}] initializing");
      var a = func();
      if (Log.d.isDebug()) Log.d.debug($"{nameof(loggedLazy)}[{name}] initialized");
      return a;
    });
    /// <summary>A lazy value that is already evaluated.</summary>
    public static LazyVal<A> lazyLift<A>(A a) => new NotReallyLazyVal<A>(a);

    public static readonly IDisposable emptyDisposable = new EmptyDisposable();

    public static A i<A>(A a) => a;
    public static bool invert(bool b) => !b;
    public static bool and2(bool a, bool b) => a && b;
    public static bool or2(bool a, bool b) => a || b;
    public static float add2F(float a, float b) => a + b;
    /// <summary>A These with only its this side.</summary>
    public static These<A, B> thiz<A, B>(A a) => new These<A, B>(a);

    /// <summary>
    /// The generic return type lets a throw stand where a value is expected, such as a ternary
    /// branch or a lambda that must return A.
    /// </summary>
    public static A throws<A>(Exception ex) => throw ex;
    public static A matchErr<A>(string name, string value) =>
      throw new ArgumentOutOfRangeException(name, value, $"Unknown {name} value: '{value}'");

    /// <summary>
    /// Every exception the action throws becomes a failed Try, whatever its type, and nothing
    /// escapes to the caller.
    /// </summary>
    public static Try<Unit> doTry(Action action) {
      try {
        action();
        return new Try<Unit>(unit);
      }
      catch (Exception e) { return new Try<Unit>(e); }
    }

    /// <summary>
    /// Dispose does nothing, so the shared emptyDisposable can be disposed any number of times.
    /// </summary>
    sealed class EmptyDisposable : IDisposable {
      public void Dispose() {}
    }
  }

  public static class CountExts {
    /// <summary>The results of calling the function with 0 to count - 1, called as the sequence is walked.</summary>
    public static IEnumerable<A> fromImperative<A>(this uint count, Fn<uint, A> f) {
      // The sequence is lazy: f runs once per element on every enumeration, so walking it twice
      // calls f 2 * count times.
      for (var idx = 0u; idx < count; idx++) yield return f(idx);
    }
  }
}
