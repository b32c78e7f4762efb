/*
 * Option<A> holds either a value or nothing in a struct, with a flag saying which, so an empty
 * option carries default(A) and allocates nothing. The transforming methods test isSome first and
 * return Option<B>.None on the empty side. They call the passed function only when a value is
 * there. Select and SelectMany make options usable in query expressions. The enumerator lets
 * foreach visit the value zero or one time. OptionExts wraps plain values, and its opt method
 * turns a null reference into None.
 */
using System;
using System.Collections.Generic;

namespace com.beltelor.TLPLib.Functional {
  public static class Option {
    /// <summary>The empty option of no type yet: converts to any <see cref="Option{A}"/>.</summary>
    public struct None {
      public override string ToString() => "None";
    }

    public static Option<A> some<A>(A a) => new Option<A>(a);
    /// <summary>
    /// Unwraps one level. Some(Some(x)) gives Some(x), while Some(None) and None both give None.
    /// </summary>
    public static Option<A> flatten<A>(this Option<Option<A>> opt) => opt.isSome ? opt.__unsafeGetValue : Option<A>.None;
  }

  /// <summary>A value that may be there (Some) or not (None).</summary>
  public readonly struct Option<A> : IEquatable<Option<A>>, IEnumerable<A> {
    /// <summary>
    /// default(Option&lt;A&gt;) leaves isSome false. So this field, the none property and any
    /// uninitialised Option all equal each other.
    /// </summary>
    public static readonly Option<A> None = new Option<A>();

    readonly A value;
    public readonly bool isSome;

    public Option(A value) {
      this.value = value;
      isSome = true;
    }

    public bool isNone => !isSome;
    public bool isDefined => isSome;

    public A get {
      get {
        if (!isSome) throw new InvalidOperationException($"#get on {this}");
        return value;
      }
    }

    /// <summary>The value if there is one, default(A) otherwise. Check isSome first.</summary>
    public A __unsafeGetValue => value;

    /// <summary>
    /// On None this writes default(A) to the out argument. Callers must read it only when the
    /// result is true.
    /// </summary>
    public bool valueOut(out A a) {
      a = value;
      return isSome;
    }

    public A getOrElse(A orElse) => isSome ? value : orElse;
    /// <summary>
    /// The function is called only on None. The overload above differs: its fallback is evaluated
    /// by the caller every time.
    /// </summary>
    public A getOrElse(Fn<A> orElse) => isSome ? value : orElse();
    public A getOrThrow(string message) => isSome ? value : throw new InvalidOperationException(message);

    /// <summary>The empty option of this type.</summary>
    public Option<A> none => None;

    public Option<Tpl<A, B>> zip<B>(Option<B> other) =>
      isSome && other.isSome ? new Option<Tpl<A, B>>(new Tpl<A, B>(value, other.__unsafeGetValue)) : Option<Tpl<A, B>>.None;
    public Option<C> zip<B, C>(Option<B> other, Fn<A, B, C> zipper) =>
      isSome && other.isSome ? new Option<C>(zipper(value, other.__unsafeGetValue)) : Option<C>.None;


    public Option<B> map<B>(Fn<A, B> f) => isSome ? new Option<B>(f(value)) : Option<B>.None;
    public Option<B> flatMap<B>(Fn<A, Option<B>> f) => isSome ? f(value) : Option<B>.None;
    /// <summary>
    /// Keeps the original value so that g sees both it and f's result. None at either step stops
    /// the chain, and g is not called.
    /// </summary>
    public Option<C> flatMap<B, C>(Fn<A, Option<B>> f, Fn<A, B, C> g) {
      if (!isSome) return Option<C>.None;
      var b = f(value);
      return b.isSome ? new Option<C>(g(value, b.__unsafeGetValue)) : Option<C>.None;
    }
    // For query expressions: `from a in optA from b in optB select f(a, b)`.
    public Option<B> Select<B>(Fn<A, B> f) => map(f);
    public Option<C> SelectMany<B, C>(Fn<A, Option<B>> f, Fn<A, B, C> g) => flatMap(f, g);

    public Option<A> filter(bool keepValue) => keepValue ? this : None;
    public Option<A> filter(Fn<A, bool> predicate) => isSome && predicate(value) ? this : None;
    public bool exists(Fn<A, bool> predicate) => isSome && predicate(value);
    public bool exists(A a) => isSome && EqualityComparer<A>.Default.Equals(value, a);

    public B fold<B>(B ifEmpty, Fn<A, B> ifNonEmpty) => isSome ? ifNonEmpty(value) : ifEmpty;
    public B fold<B>(Fn<B> ifEmpty, Fn<A, B> ifNonEmpty) => isSome ? ifNonEmpty(value) : ifEmpty();

    public void voidFold(Action ifEmpty, Act<A> ifNonEmpty) {
      if (isSome) ifNonEmpty(value);
      else ifEmpty();
    }

    public void each(Act<A> f) { if (isSome) f(value); }
    public void forEach(Act<A> f) { if (isSome) f(value); }

    public Either<A, B> toLeft<B>(Fn<B> right) => isSome ? Either<A, B>.Left(value) : Either<A, B>.Right(right());

    public IEnumerable<A> asEnum() {
      if (isSome) yield return value;
    }

    /// <summary>Lets `foreach (var a in opt)` run the body once for Some and never for None.</summary>
    public IEnumerator<A> GetEnumerator() {
      if (isSome) yield return value;
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

    public static implicit operator Option<A>(Option.None _) => None;

    /// <summary>
    /// Two Nones are equal whatever value they hold. Two Somes compare their values with the
    /// default comparer, so Some(null) equals Some(null).
    /// </summary>
    public bool Equals(Option<A> other) =>
      isSome == other.isSome && (!isSome || EqualityComparer<A>.Default.Equals(value, other.value));
    public override bool Equals(object obj) => obj is Option<A> other && Equals(other);
    public override int GetHashCode() => isSome ? EqualityComparer<A>.Default.GetHashCode(value) : -1;
    public static bool operator ==(Option<A> a, Option<A> b) => a.Equals(b);
    public static bool operator !=(Option<A> a, Option<A> b) => !a.Equals(b);
    /// <summary>This if it is Some, the other otherwise; with true/false it makes `a || b` work.</summary>
    public static Option<A> operator |(Option<A> a, Option<A> b) => a.isSome ? a : b;
    /// <summary>
    /// With these and |, C# evaluates a || b as true(a) ? a : a | b. Some(1) || y returns Some(1)
    /// without evaluating y, and None || Some(2) returns Some(2).
    /// </summary>
    public static bool operator true(Option<A> opt) => opt.isSome;
    public static bool operator false(Option<A> opt) => opt.isNone;

    public override string ToString() => isSome ? $"Some({value})" : "None";
  }

  public static class OptionExts {
    /// <summary>
    /// Wraps any value as it is, so a null reference becomes Some(null). The opt method below is
    /// the variant that maps null to None.
    /// </summary>
    public static Option<A> some<A>(this A a) => new Option<A>(a);
    public static Option<A> opt<A>(this A a) where A : class => a == null ? Option<A>.None : new Option<A>(a);
    public static A getOrNull<A>(this Option<A> opt) where A : class => opt.isSome ? opt.__unsafeGetValue : null;
  }
}
