namespace com.beltelor.TLPLib.Functional {
  /// <summary>A value computed the first time it is asked for.</summary>
  public interface LazyVal<out A> {
    bool isCompleted { get; }
    /// <summary>The value, computing it if needed.</summary>
    A strict { get; }
  }

  public sealed class LazyValImpl<A> : LazyVal<A> {
    Fn<A> initializer;
    A obj;

    public LazyValImpl(Fn<A> initializer) { this.initializer = initializer; }

    public bool isCompleted { get; private set; }

    public A strict { get {
      if (!isCompleted) {
        obj = initializer();
        isCompleted = true;
        initializer = null;
      }
      return obj;
    } }

    public override string ToString() => isCompleted ? $"LazyVal({obj})" : "LazyVal(<not initialized>)";
  }

  public sealed class NotReallyLazyVal<A> : LazyVal<A> {
    readonly A value;

    public NotReallyLazyVal(A value) { this.value = value; }

    public bool isCompleted => true;
    public A strict => value;
    public override string ToString() => $"NotReallyLazyVal({value})";
  }

  public static class LazyValExts {
    /// <summary>A lazy value that maps this one when it gets evaluated.</summary>
    public static LazyVal<B> lazyMap<A, B>(this LazyVal<A> lazy, Fn<A, B> mapper) =>
      new LazyValImpl<B>(() => mapper(lazy.strict));
  }
}
