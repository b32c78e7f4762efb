using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.TLPLib.Extensions {
  public static class AnyExts {
    /// <summary>Some(a), for files that import this class statically. The unused parameter makes F.some the
    /// one picked where both classes are imported.</summary>
    public static Option<A> some<A>(A a, Unit unused = default) => new Option<A>(a);

    public static B mapVal<A, B>(this A a, Fn<A, B> f) => f(a);

    /// <summary>Runs the action on the value and gives the value back.</summary>
    public static A tap<A>(this A a, Act<A> action) {
      action(a);
      return a;
    }

    /// <summary>Marks a value that is computed for what computing it does, not for the value.</summary>
    public static void forSideEffects<A>(this A a) {}

    /// <summary>The value itself; throws, naming it, if it is null (or a destroyed engine object).</summary>
    public static A assertIsSet<A>(this A a, string name) where A : class {
      var isSet = a is UnityEngine.Object o ? (bool) o : a != null;
      if (!isSet) throw new System.InvalidOperationException($"{name} is not set");
      return a;
    }

    public static B upcast<A, B>(this A a, B example) where A : B => a;
    public static B upcast<A, B>(this A a) where A : B => a;
    public static IEnumerable<B> upcast<A, B>(this A[] arr) where A : B => arr.Select(a => (B) a);

    public static Tpl<A, B> t<A, B>(this A a, B b) => new Tpl<A, B>(a, b);

    /// <summary>A sequence of this one value.</summary>
    public static IEnumerable<A> Yield<A>(this A a) {
      yield return a;
    }

    /// <summary>The value as text, with the elements of collections written out.</summary>
    public static string asDebugString<A>(this A a) {
      if (a == null) return "null";
      if (a is string s) return s;
      if (a is IDictionary dict) {
        var entries = dict.Keys.Cast<object>().Select(k => $"{k.asDebugString()}: {dict[k].asDebugString()}");
        return $"{{{string.Join(", ", entries)}}}";
      }
      if (a is IEnumerable enumerable) return $"[{string.Join(", ", enumerable.Cast<object>().Select(o => o.asDebugString()))}]";
      return a.ToString();
    }
  }

  public static class BoolExts {
    /// <summary>Some(value) if true, None otherwise.</summary>
    public static Option<A> opt<A>(this bool condition, A value) => condition ? new Option<A>(value) : Option<A>.None;
    public static Option<A> opt<A>(this bool condition, Fn<A> value) => condition ? new Option<A>(value()) : Option<A>.None;
  }
}
