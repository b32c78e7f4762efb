/*
 * Wraps collections that were checked to hold an element, so that head can read index 0 without a
 * check.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.TLPLib.Collection {
  /// <summary>A collection known to hold at least one element.</summary>
  public readonly struct NonEmpty<C> {
    public readonly C a;
    public C __unsafeGetRaw => a;

    /// <summary>
    /// Lets the wrapper be passed wherever the plain collection is expected.
    /// </summary>
    public static implicit operator C(NonEmpty<C> ne) => ne.a;

    NonEmpty(C a) { this.a = a; }

    /// <summary>Only for collections checked to be non-empty.</summary>
    public static NonEmpty<C> __unsafeNew(C a) => new NonEmpty<C>(a);

    public override string ToString() => $"{nameof(NonEmpty<C>)}({a})";
  }

  public static class NonEmptyExts {
    public static A head<A>(this NonEmpty<ImmutableArray<A>> ne) => ne.a[0];

    /// <summary>
    /// IsDefaultOrEmpty also gives None for a default ImmutableArray, which has no backing array.
    /// </summary>
    public static Option<NonEmpty<ImmutableArray<A>>> toNonEmpty<A>(this ImmutableArray<A> c) =>
      c.IsDefaultOrEmpty ? Option<NonEmpty<ImmutableArray<A>>>.None : F.some(NonEmpty<ImmutableArray<A>>.__unsafeNew(c));

    public static Option<NonEmpty<ImmutableList<A>>> toNonEmpty<A>(this ImmutableList<A> c) =>
      c.IsEmpty ? Option<NonEmpty<ImmutableList<A>>>.None : F.some(NonEmpty<ImmutableList<A>>.__unsafeNew(c));

    /// <summary>
    /// A zero-length array gives None; any other array is wrapped as it is.
    /// </summary>
    public static Option<NonEmpty<A[]>> toNonEmpty<A>(this A[] c) =>
      c.Length == 0 ? Option<NonEmpty<A[]>>.None : F.some(NonEmpty<A[]>.__unsafeNew(c));
  }
}
