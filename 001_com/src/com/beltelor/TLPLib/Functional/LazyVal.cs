namespace com.beltelor.TLPLib.Functional {
  /// <summary>A value computed the first time it is asked for.</summary>
  public interface LazyVal<out A> {
    bool isCompleted { get; }
    /// <summary>The value, computing it if needed.</summary>
    A strict { get; }
    /// <summary>Runs the action once the value is computed, by whoever asks for it (now, if it is).</summary>
    void onComplete(Act<A> action);
  }

  public sealed class LazyValImpl<A> : LazyVal<A> {
    Fn<A> initializer;
    A obj;
    System.Collections.Generic.List<Act<A>> listeners;

    public LazyValImpl(Fn<A> initializer) { this.initializer = initializer; }

    public bool isCompleted { get; private set; }

    public A strict { get {
      if (!isCompleted) {
        obj = initializer();
        isCompleted = true;
        initializer = null;
        var toCall = listeners;
        listeners = null;
        if (toCall != null) foreach (var listener in toCall) listener(obj);
      }
      return obj;
    } }

    public void onComplete(Act<A> action) {
      if (isCompleted) action(obj);
      else (listeners ??= new System.Collections.Generic.List<Act<A>>()).Add(action);
    }

    public override string ToString() => isCompleted ? $"LazyVal({obj})" : "LazyVal(<not initialized>)";
  }

  public sealed class NotReallyLazyVal<A> : LazyVal<A> {
    readonly A value;

    public NotReallyLazyVal(A value) { this.value = value; }

    public bool isCompleted => true;
    public A strict => value;
    public void onComplete(Act<A> action) => action(value);
    public override string ToString() => $"NotReallyLazyVal({value})";
  }

  public static class FnExts {
    public static Fn<B> andThen<A, B>(this Fn<A> f, Fn<A, B> g) => () => g(f());
  }

  public static class LazyValExts {
    /// <summary>A lazy value that is already evaluated.</summary>
    public static LazyVal<A> lazyLift<A>(this A a) => new NotReallyLazyVal<A>(a);

    /// <summary>A lazy value that maps this one when it gets evaluated.</summary>
    public static LazyVal<B> lazyMap<A, B>(this LazyVal<A> lazy, Fn<A, B> mapper) =>
      new LazyValImpl<B>(() => mapper(lazy.strict));
  }
}
