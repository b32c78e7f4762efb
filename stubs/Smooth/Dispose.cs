// Stand-in for Smooth.Foundation's disposables (Smooth.Dispose): a borrowed value that is handed
// back through its dispose action, once.
using System;

namespace Smooth.Dispose {
  public interface IDisposable<T> : IDisposable {
    T value { get; }
  }

  public class Disposable<T> : IDisposable<T> {
    public T value { get; private set; }
    Action<T> dispose;

    Disposable(T value, Action<T> dispose) {
      this.value = value;
      this.dispose = dispose;
    }

    public static Disposable<T> Borrow(T value, Action<T> dispose) => new Disposable<T>(value, dispose);

    public void Dispose() {
      var d = dispose;
      dispose = null;
      d?.Invoke(value);
    }
  }

  public static class Disposable {
    // A value that belongs to no pool: disposing it runs the given action.
    public static Disposable<T> unpooled<T>(T value, Action<T> dispose) => Disposable<T>.Borrow(value, dispose);
  }
}
