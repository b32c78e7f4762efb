// Stand-in for Rackspace's port of System.Collections.Immutable (Rackspace.Collections.Immutable):
// its ImmutableArray hands on to System.Collections.Immutable and converts to and from it.
using System.Collections;
using System.Collections.Generic;

namespace Rackspace.Collections.Immutable {
  public struct ImmutableArray<T> : IReadOnlyList<T> {
    readonly System.Collections.Immutable.ImmutableArray<T> array;

    public ImmutableArray(System.Collections.Immutable.ImmutableArray<T> array) { this.array = array; }

    public T this[int index] => array[index];
    public int Length => array.Length;
    int IReadOnlyCollection<T>.Count => array.Length;

    public System.Collections.Immutable.ImmutableArray<T>.Enumerator GetEnumerator() => array.GetEnumerator();
    IEnumerator<T> IEnumerable<T>.GetEnumerator() => ((IEnumerable<T>) array).GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => ((IEnumerable) array).GetEnumerator();

    public static implicit operator System.Collections.Immutable.ImmutableArray<T>(ImmutableArray<T> a) => a.array;
    public static implicit operator ImmutableArray<T>(System.Collections.Immutable.ImmutableArray<T> a) => new ImmutableArray<T>(a);
  }

  public static class ImmutableArray {
    public static ImmutableArray<T> ToImmutableArray<T>(this IEnumerable<T> items) =>
      new ImmutableArray<T>(System.Collections.Immutable.ImmutableArray.CreateRange(items));
  }
}
