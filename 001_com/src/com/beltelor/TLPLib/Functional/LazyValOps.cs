using com.beltelor.TLPLib.Concurrent;

namespace com.beltelor.TLPLib.Functional {
  public static class LazyValOps {
    /// <summary>The same lazy value as a supertype: forcing either one forces both.</summary>
    public static LazyVal<B> upcast<A, B>(this LazyVal<A> lazy) where A : class, B => lazy;

    /// <summary>A lazy value that maps this one, a projection of it: computed with it, by whoever asks for either.</summary>
    public static LazyVal<B> project<A, B>(this LazyVal<A> lazy, Fn<A, B> mapper) {
      var projection = lazy.lazyMap(mapper);
      lazy.onComplete(_ => { var __ = projection.strict; });
      return projection;
    }

    /// <summary>Completes when the value gets computed, by whoever asks for it.</summary>
    public static Future<A> asFuture<A>(this LazyVal<A> lazy) =>
      lazy.isCompleted ? Future<A>.successful(lazy.strict) : Future<A>.async(p => lazy.onComplete(a => p.tryComplete(a)));
  }
}
