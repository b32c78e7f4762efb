/*
 * Tpl structs hold two, three or four values and compare them field by field with each type's
 * default equality comparer, so they work as dictionary keys. Tpl.t builds a pair with its types
 * inferred from the arguments. The two- and three-value forms deconstruct into separate variables.
 */
using System;
using System.Collections.Generic;

namespace com.beltelor.TLPLib.Functional {
  public static class Tpl {
    /// <summary>
    /// Type inference on this generic method lets callers write Tpl.t(1, "a") instead of naming
    /// both type arguments.
    /// </summary>
    public static Tpl<P1, P2> t<P1, P2>(P1 p1, P2 p2) => new Tpl<P1, P2>(p1, p2);
  }

  /// <summary>A tuple of 2 values, compared by value.</summary>
  public readonly struct Tpl<P1, P2> : IEquatable<Tpl<P1, P2>> {
    public readonly P1 _1;
    public readonly P2 _2;

    public Tpl(P1 p1, P2 p2) {
      _1 = p1;
      _2 = p2;
    }

    public void Deconstruct(out P1 p1, out P2 p2) {
      p1 = _1;
      p2 = _2;
    }

    /// <summary>Calls the function with the values as separate arguments.</summary>
    public R ua<R>(Fn<P1, P2, R> f) => f(_1, _2);
    /// <summary>
    /// Spreads the pair over an action's two parameters, as the returning ua above does for a
    /// function.
    /// </summary>
    public void ua(Act<P1, P2> f) => f(_1, _2);

    /// <summary>
    /// The default comparer handles null fields, so two pairs of nulls are equal. The second field
    /// is compared only if the first matched.
    /// </summary>
    public bool Equals(Tpl<P1, P2> other) =>
      EqualityComparer<P1>.Default.Equals(_1, other._1) &&
      EqualityComparer<P2>.Default.Equals(_2, other._2);
    public override bool Equals(object obj) => obj is Tpl<P1, P2> other && Equals(other);
    /// <summary>
    /// Starts at 17 and folds each field's hash in as hash*31+h. Field hashes 1 and 2 give 17*31+1
    /// = 528, then 528*31+2 = 16370. Arithmetic is unchecked by default, so large hashes wrap
    /// instead of throwing.
    /// </summary>
    public override int GetHashCode() {
      var hash = 17;
      hash = hash * 31 + EqualityComparer<P1>.Default.GetHashCode(_1);
      hash = hash * 31 + EqualityComparer<P2>.Default.GetHashCode(_2);
      return hash;
    }
    public override string ToString() => $"({_1}, {_2})";
  }

  /// <summary>A tuple of 3 values, compared by value.</summary>
  public readonly struct Tpl<P1, P2, P3> : IEquatable<Tpl<P1, P2, P3>> {
    public readonly P1 _1;
    public readonly P2 _2;
    public readonly P3 _3;

    public Tpl(P1 p1, P2 p2, P3 p3) {
      _1 = p1;
      _2 = p2;
      _3 = p3;
    }

    public void Deconstruct(out P1 p1, out P2 p2, out P3 p3) {
      p1 = _1;
      p2 = _2;
      p3 = _3;
    }

    public bool Equals(Tpl<P1, P2, P3> other) =>
      EqualityComparer<P1>.Default.Equals(_1, other._1) &&
      EqualityComparer<P2>.Default.Equals(_2, other._2) &&
      EqualityComparer<P3>.Default.Equals(_3, other._3);
    public override bool Equals(object obj) => obj is Tpl<P1, P2, P3> other && Equals(other);
    /// <summary>
    /// Same scheme as the pair, with a third round added for _3.
    /// </summary>
    public override int GetHashCode() {
      var hash = 17;
      hash = hash * 31 + EqualityComparer<P1>.Default.GetHashCode(_1);
      hash = hash * 31 + EqualityComparer<P2>.Default.GetHashCode(_2);
      hash = hash * 31 + EqualityComparer<P3>.Default.GetHashCode(_3);
      return hash;
    }
    public override string ToString() => $"({_1}, {_2}, {_3})";
  }

  /// <summary>A tuple of 4 values, compared by value.</summary>
  public readonly struct Tpl<P1, P2, P3, P4> : IEquatable<Tpl<P1, P2, P3, P4>> {
    public readonly P1 _1;
    public readonly P2 _2;
    public readonly P3 _3;
    public readonly P4 _4;

    public Tpl(P1 p1, P2 p2, P3 p3, P4 p4) {
      _1 = p1;
      _2 = p2;
      _3 = p3;
      _4 = p4;
    }

    public bool Equals(Tpl<P1, P2, P3, P4> other) =>
      EqualityComparer<P1>.Default.Equals(_1, other._1) &&
      EqualityComparer<P2>.Default.Equals(_2, other._2) &&
      EqualityComparer<P3>.Default.Equals(_3, other._3) &&
      EqualityComparer<P4>.Default.Equals(_4, other._4);
    public override bool Equals(object obj) => obj is Tpl<P1, P2, P3, P4> other && Equals(other);
    public override int GetHashCode() {
      var hash = 17;
      hash = hash * 31 + EqualityComparer<P1>.Default.GetHashCode(_1);
      hash = hash * 31 + EqualityComparer<P2>.Default.GetHashCode(_2);
      hash = hash * 31 + EqualityComparer<P3>.Default.GetHashCode(_3);
      hash = hash * 31 + EqualityComparer<P4>.Default.GetHashCode(_4);
      return hash;
    }
    public override string ToString() => $"({_1}, {_2}, {_3}, {_4})";
  }

}
