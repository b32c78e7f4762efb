/*
 * Collection helpers: a two-way map, a class holder for an ImmutableArray, and a forwarding helper
 * that builds sequences from a count.
 */
using System.Collections;
using System.Collections.Generic;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.TLPLib.Collection {
  /// <summary>A map both ways: every key and every value is in it once.</summary>
  public class BiMap<A, B> : IEnumerable<KeyValuePair<A, B>> {
    readonly Dictionary<A, B> forward = new Dictionary<A, B>();
    readonly Dictionary<B, A> backward = new Dictionary<B, A>();

    /// <summary>
    /// Dictionary.Add throws ArgumentException when the key or the value is already present.
    /// </summary>
    public void Add(A a, B b) {
      forward.Add(a, b);
      backward.Add(b, a);
    }

    /// <summary>
    /// Throws KeyNotFoundException for a missing key; get looks up the other way and gives None
    /// instead.
    /// </summary>
    public B this[A a] => forward[a];

    /// <summary>The key of the value.</summary>
    public Option<A> get(B b) => backward.TryGetValue(b, out var a) ? F.some(a) : Option<A>.None;

    public IEnumerator<KeyValuePair<A, B>> GetEnumerator() => forward.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }

  /// <summary>An ImmutableArray kept on the heap.</summary>
  public class HeapImmutableArray<A> : IEnumerable<A> {
    /// <summary>
    /// Holding the struct in a class lets it be shared by reference or used where a reference type
    /// is needed.
    /// </summary>
    public readonly System.Collections.Immutable.ImmutableArray<A> a;

    public HeapImmutableArray(System.Collections.Immutable.ImmutableArray<A> a) { this.a = a; }

    public IEnumerator<A> GetEnumerator() => ((IEnumerable<A>) a).GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }

  public static class HeapImmutableArrayExts {
    public static HeapImmutableArray<A> toHeap<A>(this System.Collections.Immutable.ImmutableArray<A> a) =>
      new HeapImmutableArray<A>(a);
  }

  public static class Enumerable2 {
    /// <summary>
    /// Forwards to the count's fromImperative extension.
    /// </summary>
    public static IEnumerable<A> fromImperative<A>(uint count, Fn<uint, A> f) => count.fromImperative(f);
  }
}
