/*
 * Extension methods that give dictionaries, sequences, arrays, lists and immutable arrays
 * Option-returning lookups, plus random picking and shuffling. Most lookups that can miss return
 * None; a is the one that throws. The random helpers come in two kinds. Some use the engine's
 * shared UnityEngine.Random. Others take a Data.Rng by ref and write the advanced generator back
 * through out, so the caller's rng has moved on after each draw. Overloads for concrete types such
 * as Dictionary or List cast and forward to the interface version.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.TLPLib.Extensions {
  public static class IDictionaryExts {
    public static Option<V> get<K, V>(this IDictionary<K, V> dict, K key) =>
      dict.TryGetValue(key, out var v) ? F.some(v) : Option<V>.None;
    /// <summary>
    /// Calls on a Dictionary bind here, the closer match, instead of to the IDictionary overload.
    /// </summary>
    public static Option<V> get<K, V>(this Dictionary<K, V> dict, K key) =>
      dict.TryGetValue(key, out var v) ? F.some(v) : Option<V>.None;

    /// <summary>The value under the key, made and put there first if there is none.</summary>
    public static V getOrUpdate<K, V>(this IDictionary<K, V> dict, K key, Fn<V> create) {
      // create runs only when the key is missing, so an existing value is never rebuilt or
      // replaced.
      if (dict.TryGetValue(key, out var v)) return v;
      v = create();
      dict.Add(key, v);
      return v;
    }
    public static V getOrUpdate<K, V>(this Dictionary<K, V> dict, K key, Fn<V> create) =>
      getOrUpdate((IDictionary<K, V>) dict, key, create);

    /// <summary>Adds the entry and gives the dictionary back, for chaining.</summary>
    public static D addAnd<D, K, V>(this D dict, K key, V value) where D : IDictionary<K, V> {
      // Add throws if the key is already present; this method does not overwrite.
      dict.Add(key, value);
      return dict;
    }

    /// <summary>Adds the entry if there is a value.</summary>
    public static D addOptAnd<D, K, V>(this D dict, K key, Option<V> value) where D : IDictionary<K, V> {
      if (value.isSome) dict.Add(key, value.__unsafeGetValue);
      return dict;
    }

    /// <summary>The value under the key, taken out.</summary>
    public static Option<V> getAndRemove<K, V>(this IDictionary<K, V> dict, K key) {
      // Looked up first, so a missing key removes nothing and gives None.
      if (!dict.TryGetValue(key, out var v)) return Option<V>.None;
      dict.Remove(key);
      return F.some(v);
    }

    /// <summary>The value under the key; throws, naming the key, when there is none.</summary>
    public static V a<K, V>(this IDictionary<K, V> dict, K key) =>
      dict.TryGetValue(key, out var v) ? v : throw new KeyNotFoundException($"Key {key} not found in {dict.asDebugString()}");
    /// <summary>
    /// Casts so that the single IDictionary version builds the error message, which includes the
    /// whole dictionary as text.
    /// </summary>
    public static V a<K, V>(this Dictionary<K, V> dict, K key) => a((IDictionary<K, V>) dict, key);

    public static IReadOnlyDictionary<K, V> asReadOnly<K, V>(this Dictionary<K, V> dict) => dict;

    /// <summary>
    /// orElse is evaluated by the caller even when the key is found.
    /// </summary>
    public static V getOrElse<K, V>(this Dictionary<K, V> dict, K key, V orElse) =>
      dict.TryGetValue(key, out var v) ? v : orElse;
  }

  public static class IEnumerableExts {
    /// <summary>
    /// Null elements are written as "null". For example, [1, null] gives "[1, null]".
    /// </summary>
    public static string mkStringEnum<A>(this IEnumerable<A> e, string separator = ", ", string start = "[", string end = "]") =>
      start + string.Join(separator, e.Select(a => a?.ToString() ?? "null")) + end;

    public static string enumerableToString<A>(this IEnumerable<A> e) => e.mkStringEnum();

    public static string asDebugString<A>(this IEnumerable<A> e, bool newlines = true, bool fullClasses = false) =>
      AnyExts.asDebugString(e);

    public static string mkString<A>(this IEnumerable<A> e, string separator) => string.Join(separator, e);
    public static string mkString<A>(this IEnumerable<A> e, char separator) => string.Join(separator, e);

    public static HashSet<A> toHashSet<A>(this IEnumerable<A> e) => new HashSet<A>(e);

    /// <summary>A random element, each as likely as its weight; None when there are none.</summary>
    public static Option<A> randomElementByWeight<A>(this IEnumerable<A> e, Fn<A, float> weight) {
      // Copied into a list first, because the elements are walked twice, once for the total and
      // once to pick. weight is also called twice per element, so it must return the same value
      // each time.
      var list = e.ToList();
      var total = list.Sum(a => weight(a));
      // roll falls between 0 and the sum of the weights.
      var roll = UnityEngine.Random.value * total;
      foreach (var a in list) {
        // Subtracting each weight walks the cumulative sums. For example, with weights 1 and 3,
        // total 4 and roll 2, the first step leaves 1 and the second leaves -2, so the second
        // element is picked.
        roll -= weight(a);
        if (roll <= 0) return F.some(a);
      }
      // Reached when nothing was found in the loop. An empty list gives None; otherwise the last
      // element is returned.
      return list.Count == 0 ? Option<A>.None : F.some(list[list.Count - 1]);
    }

    public static Option<A> find<A>(this IEnumerable<A> e, Fn<A, bool> predicate) {
      foreach (var a in e) if (predicate(a)) return F.some(a);
      return Option<A>.None;
    }

    /// <summary>
    /// Zero-based position of the first match, found in one pass that stops there.
    /// </summary>
    public static Option<int> indexWhere<A>(this IEnumerable<A> e, Fn<A, bool> predicate) {
      var idx = 0;
      foreach (var a in e) {
        if (predicate(a)) return F.some(idx);
        idx++;
      }
      return Option<int>.None;
    }

    public static bool contains<A>(this IEnumerable<A> e, A a) => e.Contains(a);

    /// <summary>
    /// Lazy: collector runs only as the result is enumerated, and again on each new enumeration.
    /// </summary>
    public static IEnumerable<B> collect<A, B>(this IEnumerable<A> e, Fn<A, Option<B>> collector) {
      foreach (var a in e) {
        var b = collector(a);
        if (b.isSome) yield return b.__unsafeGetValue;
      }
    }

    /// <summary>
    /// The index passed is the element's position in the input, counting skipped elements too.
    /// </summary>
    public static IEnumerable<B> collect<A, B>(this IEnumerable<A> e, Fn<A, int, Option<B>> collector) {
      var idx = 0;
      foreach (var a in e) {
        var b = collector(a, idx++);
        if (b.isSome) yield return b.__unsafeGetValue;
      }
    }

    /// <summary>
    /// Stops at the first Some, so later elements are not passed to collector.
    /// </summary>
    public static Option<B> collectFirst<A, B>(this IEnumerable<A> e, Fn<A, Option<B>> collector) {
      foreach (var a in e) {
        var b = collector(a);
        if (b.isSome) return b;
      }
      return Option<B>.None;
    }

    public static bool nonEmpty<A>(this IEnumerable<A> e) => e.Any();

    /// <summary>The elements, then the one given.</summary>
    public static IEnumerable<A> Concat<A>(this IEnumerable<A> e, A a) => e.Append(a);

    /// <summary>The elements of the first array, then those of the second.</summary>
    public static A[] Concat3<A>(this A[] a, A[] b) {
      // Result size is the two lengths together; b is copied starting right after a's last
      // element.
      var result = new A[a.Length + b.Length];
      a.CopyTo(result, 0);
      b.CopyTo(result, a.Length);
      return result;
    }

    /// <summary>Any, as a plain loop.</summary>
    public static bool anyGCFree<A>(this IEnumerable<A> e, Fn<A, bool> predicate) {
      foreach (var a in e) if (predicate(a)) return true;
      return false;
    }
    /// <summary>
    /// foreach over an array is an indexed loop and uses no enumerator object.
    /// </summary>
    public static bool anyGCFree<A>(this A[] arr, Fn<A, bool> predicate) {
      foreach (var a in arr) if (predicate(a)) return true;
      return false;
    }

    public static IEnumerable<Tpl<A, B>> zip<A, B>(this IEnumerable<A> e, IEnumerable<B> other) =>
      e.Zip(other, (a, b) => new Tpl<A, B>(a, b));

    /// <summary>Ordered by the key; elements with equal keys keep their order.</summary>
    public static IEnumerable<A> OrderBySafe<A, K>(this IEnumerable<A> e, Fn<A, K> key) =>
      e.Select((a, idx) => F.t(a, idx)).OrderBy(t => key(t._1)).ThenBy(t => t._2).Select(t => t._1);

    /// <summary>Up to count elements picked at random, in random order.</summary>
    public static ImmutableList<A> takeRandomly<A>(this IEnumerable<A> e, int count, ref Data.Rng rng) {
      // ToList copies the source, so the shuffle leaves the caller's collection untouched. A count
      // larger than the list gives every element.
      var list = e.ToList();
      list.shuffle(ref rng);
      return list.Take(count).ToImmutableList();
    }

    /// <summary>Pairs each first part with the second part of another element, chosen at random.</summary>
    public static ImmutableList<A> shuffleTuplePairs<A, X, Y>(
      this IEnumerable<A> e, ref Data.Rng rng, Fn<A, X> getX, Fn<A, Y> getY, Fn<X, Y, A> make
    ) {
      // Each element keeps its X; only the Ys are shuffled and then paired back by position. An
      // element can end up with its own Y again. For example, [(a,1),(b,2)] gives either the same
      // pairs or [(a,2),(b,1)].
      var list = e.ToList();
      var ys = list.Select(a => getY(a)).ToList();
      ys.shuffle(ref rng);
      return list.Select((a, idx) => make(getX(a), ys[idx])).ToImmutableList();
    }

    public static IEnumerable<A> flatten<A>(this IEnumerable<IEnumerable<A>> e) => e.SelectMany(a => a);

    public static IEnumerable<A> flatten<A>(this IEnumerable<Option<A>> e) {
      foreach (var opt in e) if (opt.isSome) yield return opt.__unsafeGetValue;
    }

    /// <summary>
    /// extract runs once per element. On ties the earlier element stays, since only a strictly
    /// smaller key replaces it. An empty sequence gives None.
    /// </summary>
    public static Option<A> minBy<A, B>(this IEnumerable<A> e, Data.typeclasses.Comparable<B> comparable, Fn<A, B> extract) {
      var best = Option<Tpl<A, B>>.None;
      foreach (var a in e) {
        var b = extract(a);
        if (best.isNone || comparable.Compare(b, best.__unsafeGetValue._2) < 0) best = F.some(F.t(a, b));
      }
      return best.map(t => t._1);
    }

    /// <summary>
    /// ToDictionary throws on a repeated key.
    /// </summary>
    public static Dictionary<K, V> toDict<A, K, V>(this IEnumerable<A> e, Fn<A, K> key, Fn<A, V> value) =>
      e.ToDictionary(a => key(a), a => value(a));

    public static Dictionary<K, V> toDict<K, V>(this IEnumerable<KeyValuePair<K, V>> e) =>
      e.ToDictionary(kv => kv.Key, kv => kv.Value);
  }

  public static class ArrayExts {
    public static Option<A> get<A>(this A[] arr, int idx) =>
      idx >= 0 && idx < arr.Length ? F.some(arr[idx]) : Option<A>.None;

    public static B[] map<A, B>(this A[] arr, Fn<A, B> mapper) {
      var result = new B[arr.Length];
      for (var idx = 0; idx < arr.Length; idx++) result[idx] = mapper(arr[idx]);
      return result;
    }

    public static A[] concat<A>(this A[] a, A[] b) {
      var result = new A[a.Length + b.Length];
      a.CopyTo(result, 0);
      b.CopyTo(result, a.Length);
      return result;
    }

    /// <summary>
    /// A shallow copy: a new array holding the same element references.
    /// </summary>
    public static A[] toArray<A>(this A[] arr) => (A[]) arr.Clone();

    public static bool isEmpty<A>(this A[] arr) => arr.Length == 0;

    /// <summary>The array as an immutable one, without a copy: the array must not be changed afterwards.</summary>
    public static ImmutableArray<A> createByMove<A>(this A[] arr) =>
      System.Runtime.InteropServices.ImmutableCollectionsMarshal.AsImmutableArray(arr);

    /// <summary>
    /// Removes the element at the index, moving the ones after it down by one; the last place,
    /// left free, gets <paramref name="fillLastWith"/>.
    /// </summary>
    public static void removeAt<A>(this A[] arr, int idx, A fillLastWith) {
      // Array.Copy handles the overlapping source and target. For example, [a,b,c,d] with idx 1
      // and fillLastWith x becomes [a,c,d,x].
      Array.Copy(arr, idx + 1, arr, idx, arr.Length - idx - 1);
      arr[arr.Length - 1] = fillLastWith;
    }
  }

  public static class CollectionExts {
    public static Option<A> get<A>(this IList<A> list, int idx) =>
      idx >= 0 && idx < list.Count ? F.some(list[idx]) : Option<A>.None;
    public static Option<A> get<A>(this ImmutableArray<A> arr, int idx) =>
      idx >= 0 && idx < arr.Length ? F.some(arr[idx]) : Option<A>.None;

    /// <summary>A random element; None when there are none.</summary>
    public static Option<A> random<A>(this IList<A> list) =>
      list.Count == 0 ? Option<A>.None : F.some(list[UnityEngine.Random.Range(0, list.Count)]);
    public static Option<A> random<A>(this A[] arr) => random((IList<A>) arr);
    public static Option<A> random<A>(this List<A> list) => random((IList<A>) list);

    /// <summary>A random element of a non-empty collection, with the generator handed back through rng.</summary>
    public static A random<A>(this Collection.NonEmpty<ImmutableArray<A>> ne, ref Data.Rng rng) =>
      ne.a[rng.nextIntInRange(new Data.Range(0, ne.a.Length - 1), out rng)];
    public static A random<A>(this Collection.NonEmpty<ImmutableList<A>> ne, ref Data.Rng rng) =>
      ne.a[rng.nextIntInRange(new Data.Range(0, ne.a.Count - 1), out rng)];

    /// <summary>Shuffles the list in place (Fisher-Yates), with the generator handed back through rng.</summary>
    public static void shuffle<A>(this IList<A> list, ref Data.Rng rng) {
      // Walks from the last index down to 1. Each position swaps with an index drawn from
      // Data.Range(0, idx), so positions already settled above idx are not touched again.
      for (var idx = list.Count - 1; idx > 0; idx--) {
        var other = rng.nextIntInRange(new Data.Range(0, idx), out rng);
        (list[idx], list[other]) = (list[other], list[idx]);
      }
    }
    public static void shuffle<A>(this List<A> list, ref Data.Rng rng) => shuffle((IList<A>) list, ref rng);

    public static bool isEmpty<A>(this ICollection<A> c) => c.Count == 0;
    /// <summary>
    /// The List overload is picked over ICollection for List receivers.
    /// </summary>
    public static bool isEmpty<A>(this List<A> c) => c.Count == 0;

    public static A[] ToArray<A>(this ImmutableList<A> list) => Enumerable.ToArray(list);
  }

  public static class ImmutableArrayExts {
    /// <summary>
    /// CastUp reuses the underlying array instead of copying it; the class constraint allows only
    /// reference conversions.
    /// </summary>
    public static ImmutableArray<B> upcast<A, B>(this ImmutableArray<A> arr) where A : class, B =>
      ImmutableArray<B>.CastUp(arr);

    public static ImmutableArray<B> map<A, B>(this ImmutableArray<A> arr, Fn<A, B> mapper) {
      // The capacity is exactly the source length and every element is added, so MoveToImmutable
      // can hand the storage over without a copy.
      var b = ImmutableArray.CreateBuilder<B>(arr.Length);
      foreach (var a in arr) b.Add(mapper(a));
      return b.MoveToImmutable();
    }
  }

  public static class ImmutableArrayBuilderExts {
    /// <summary>MoveToImmutable when the builder is full, ToImmutable otherwise.</summary>
    public static ImmutableArray<A> MoveToImmutableSafe<A>(this ImmutableArray<A>.Builder builder) =>
      builder.Capacity == builder.Count ? builder.MoveToImmutable() : builder.ToImmutable();
  }
}
