/*
 * Holds either a Left or a Right value in a struct, with a flag naming the set side and the other
 * field left at its default. map and flatMap run only on a Right and carry a Left through
 * untouched, so a chain of steps stops at the first Left. The builders and implicit conversions
 * create values without spelling out both type arguments. Equality and hashing look only at the
 * set side.
 */
using System;
using System.Collections.Generic;

namespace com.beltelor.TLPLib.Functional {
  public static class EitherBuilderExts {
    /// <summary>`a.left().r&lt;B&gt;()` is Left(a) as an Either&lt;A, B&gt;.</summary>
    public static LeftEitherBuilder<A> left<A>(this A a) => new LeftEitherBuilder<A>(a);
    public static RightEitherBuilder<B> right<B>(this B b) => new RightEitherBuilder<B>(b);
  }

  /// <summary>
  /// Holds the value until r names the missing right type, since C# cannot infer B from a alone.
  /// </summary>
  public readonly struct LeftEitherBuilder<A> {
    readonly A a;
    public LeftEitherBuilder(A a) { this.a = a; }
    public Either<A, B> r<B>() => Either<A, B>.Left(a);
  }

  public readonly struct RightEitherBuilder<B> {
    readonly B b;
    public RightEitherBuilder(B b) { this.b = b; }
    public Either<A, B> l<A>() => Either<A, B>.Right(b);
  }

  public static class Either {
    /// <summary>Right of the lazily made value when the condition holds, Left otherwise.</summary>
    public static Either<A, B> opt<A, B>(bool condition, A ifFalse, Fn<B> ifTrue) =>
      condition ? Either<A, B>.Right(ifTrue()) : Either<A, B>.Left(ifFalse);
  }

  /// <summary>One of two values: Left (by convention the error) or Right (the result).</summary>
  public readonly struct Either<A, B> : IEquatable<Either<A, B>> {
    readonly A _left;
    readonly B _right;
    /// <summary>
    /// A default(Either) has isRight false, so an unset struct reads as a Left holding default(A).
    /// </summary>
    public readonly bool isRight;

    Either(A left, B right, bool isRight) {
      _left = left;
      _right = right;
      this.isRight = isRight;
    }

    public Either(A left) : this(left, default, false) {}
    public Either(B right) : this(default, right, true) {}

    public static Either<A, B> Left(A a) => new Either<A, B>(a, default, false);
    public static Either<A, B> Right(B b) => new Either<A, B>(default, b, true);

    public bool isLeft => !isRight;
    public Option<A> leftValue => isLeft ? new Option<A>(_left) : Option<A>.None;
    public Option<B> rightValue => isRight ? new Option<B>(_right) : Option<B>.None;
    /// <summary>
    /// This getter does not check the side: on a Right it returns default(A).
    /// </summary>
    public A __unsafeGetLeft => _left;
    public A leftOrThrow => isLeft ? _left : throw new InvalidOperationException($"Expected Left, got {this}");
    public B __unsafeGetRight => _right;

    /// <summary>
    /// a receives _left whichever side is set (default(A) on a Right), so use it only when this
    /// returns true.
    /// </summary>
    public bool leftValueOut(out A a) {
      a = _left;
      return isLeft;
    }

    public Either<A, C> map<C>(Fn<B, C> f) => isRight ? Either<A, C>.Right(f(_right)) : Either<A, C>.Left(_left);
    public Either<A, C> mapRight<C>(Fn<B, C> f) => map(f);
    /// <summary>Maps whichever side there is.</summary>
    public Either<C, D> map<C, D>(Fn<A, C> onLeft, Fn<B, D> onRight) =>
      isLeft ? Either<C, D>.Left(onLeft(_left)) : Either<C, D>.Right(onRight(_right));
    public Either<C, B> mapLeft<C>(Fn<A, C> f) => isLeft ? Either<C, B>.Left(f(_left)) : Either<C, B>.Right(_right);
    /// <summary>
    /// Here f may itself fail: Right(2) with f returning Left("x") ends as Left("x"), while a Left
    /// skips f entirely.
    /// </summary>
    public Either<A, C> flatMap<C>(Fn<B, Either<A, C>> f) => isRight ? f(_right) : Either<A, C>.Left(_left);
    public Either<A, C> flatMapRight<C>(Fn<B, Either<A, C>> f) => flatMap(f);

    public C fold<C>(Fn<A, C> onLeft, Fn<B, C> onRight) => isLeft ? onLeft(_left) : onRight(_right);

    public void fold_(Act<A> onLeft, Act<B> onRight) => voidFold(onLeft, onRight);

    public void voidFold(Act<A> onLeft, Act<B> onRight) {
      if (isLeft) onLeft(_left);
      else onRight(_right);
    }

    /// <summary>
    /// The caller evaluates orElse before the call, even when the value is a Right.
    /// </summary>
    public B getOrElse(B orElse) => isRight ? _right : orElse;

    public static implicit operator Either<A, B>(A left) => Left(left);
    public static implicit operator Either<A, B>(B right) => Right(right);

    /// <summary>
    /// A Left and a Right are never equal, even when they hold equal values; only the set side's
    /// field is compared.
    /// </summary>
    public bool Equals(Either<A, B> other) =>
      isRight == other.isRight && (isRight
        ? EqualityComparer<B>.Default.Equals(_right, other._right)
        : EqualityComparer<A>.Default.Equals(_left, other._left));
    public override bool Equals(object obj) => obj is Either<A, B> other && Equals(other);
    /// <summary>
    /// The + 1 separates Left(x) from Right(x): for a value hashing to h, Left gives h * 31 and
    /// Right gives h * 31 + 1.
    /// </summary>
    public override int GetHashCode() => isRight
      ? EqualityComparer<B>.Default.GetHashCode(_right) * 31 + 1
      : EqualityComparer<A>.Default.GetHashCode(_left) * 31;
    public static bool operator ==(Either<A, B> a, Either<A, B> b) => a.Equals(b);
    public static bool operator !=(Either<A, B> a, Either<A, B> b) => !a.Equals(b);

    public override string ToString() => isLeft ? $"Left({_left})" : $"Right({_right})";
  }
}
