/*
 * Tagged unions of three and four types: each struct keeps one field per type and a tag naming the
 * set one, with the rest left at default. fold reads the value by dispatching on the tag to
 * exactly one handler, and the implicit conversions pick the constructor from the argument's type.
 * The three-way union also has per-case checks, Option accessors and value equality. Beyond its
 * constructors and conversions, the four-way union offers fold and ToString.
 */
using System;
using System.Collections.Generic;

namespace com.beltelor.TLPLib.Functional {
  /// <summary>One of three values, A, B or C.</summary>
  public readonly struct OneOf<A, B, C> : IEquatable<OneOf<A, B, C>> {
    /// <summary>
    /// A is the zero value, so a default(OneOf) reads as case A holding default(A).
    /// </summary>
    public enum Choice : byte { A, B, C }

    readonly A _aValue;
    readonly B _bValue;
    readonly C _cValue;
    public readonly Choice whichOne;

    public OneOf(A a) { _aValue = a; _bValue = default; _cValue = default; whichOne = Choice.A; }
    public OneOf(B b) { _aValue = default; _bValue = b; _cValue = default; whichOne = Choice.B; }
    public OneOf(C c) { _aValue = default; _bValue = default; _cValue = c; whichOne = Choice.C; }

    public bool isA => whichOne == Choice.A;
    public bool isB => whichOne == Choice.B;
    public bool isC => whichOne == Choice.C;
    public Option<A> aValue => isA ? new Option<A>(_aValue) : Option<A>.None;
    public Option<B> bValue => isB ? new Option<B>(_bValue) : Option<B>.None;
    public Option<C> cValue => isC ? new Option<C>(_cValue) : Option<C>.None;

    public R fold<R>(Fn<A, R> onA, Fn<B, R> onB, Fn<C, R> onC) {
      switch (whichOne) {
        case Choice.A: return onA(_aValue);
        case Choice.B: return onB(_bValue);
        // Only C reaches here, because the constructors set no tag other than A, B or C.
        default: return onC(_cValue);
      }
    }

    public static implicit operator OneOf<A, B, C>(A a) => new OneOf<A, B, C>(a);
    public static implicit operator OneOf<A, B, C>(B b) => new OneOf<A, B, C>(b);
    public static implicit operator OneOf<A, B, C>(C c) => new OneOf<A, B, C>(c);

    public bool Equals(OneOf<A, B, C> other) {
      // Values from different cases are never equal, even when the values themselves compare
      // equal.
      if (whichOne != other.whichOne) return false;
      switch (whichOne) {
        case Choice.A: return EqualityComparer<A>.Default.Equals(_aValue, other._aValue);
        case Choice.B: return EqualityComparer<B>.Default.Equals(_bValue, other._bValue);
        default: return EqualityComparer<C>.Default.Equals(_cValue, other._cValue);
      }
    }
    public override bool Equals(object obj) => obj is OneOf<A, B, C> other && Equals(other);
    /// <summary>
    /// The offsets keep cases apart for values hashing to h: A gives h, B gives h * 31 + 1 and C
    /// gives h * 31 + 2.
    /// </summary>
    public override int GetHashCode() => fold(
      a => EqualityComparer<A>.Default.GetHashCode(a),
      b => EqualityComparer<B>.Default.GetHashCode(b) * 31 + 1,
      c => EqualityComparer<C>.Default.GetHashCode(c) * 31 + 2
    );

    public override string ToString() => fold(
      a => $"OneOf[A]({a})", b => $"OneOf[B]({b})", c => $"OneOf[C]({c})"
    );
  }

  /// <summary>One of four values, A, B, C or D.</summary>
  public readonly struct OneOf<A, B, C, D> {
    /// <summary>
    /// The tag is 0 for A, 1 for B, 2 for C and 3 for D; a default struct has 0 and so reads as A
    /// with default(A).
    /// </summary>
    readonly byte which;
    readonly A _a;
    readonly B _b;
    readonly C _c;
    readonly D _d;

    public OneOf(A a) { which = 0; _a = a; _b = default; _c = default; _d = default; }
    public OneOf(B b) { which = 1; _a = default; _b = b; _c = default; _d = default; }
    public OneOf(C c) { which = 2; _a = default; _b = default; _c = c; _d = default; }
    public OneOf(D d) { which = 3; _a = default; _b = default; _c = default; _d = d; }

    public R fold<R>(Fn<A, R> onA, Fn<B, R> onB, Fn<C, R> onC, Fn<D, R> onD) {
      switch (which) {
        case 0: return onA(_a);
        case 1: return onB(_b);
        case 2: return onC(_c);
        // Tag 3 is the only other value the constructors set, so only D reaches here.
        default: return onD(_d);
      }
    }

    public static implicit operator OneOf<A, B, C, D>(A a) => new OneOf<A, B, C, D>(a);
    public static implicit operator OneOf<A, B, C, D>(B b) => new OneOf<A, B, C, D>(b);
    public static implicit operator OneOf<A, B, C, D>(C c) => new OneOf<A, B, C, D>(c);
    public static implicit operator OneOf<A, B, C, D>(D d) => new OneOf<A, B, C, D>(d);

    public override string ToString() => fold(a => $"OneOf[A]({a})", b => $"OneOf[B]({b})", c => $"OneOf[C]({c})", d => $"OneOf[D]({d})");
  }
}
