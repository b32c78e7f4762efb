// Stand-in for Smooth.Foundation's pools (Smooth.Pools): values are created on demand, reset
// when released and handed out again.
using System;
using System.Collections.Generic;
using Smooth.Dispose;

namespace Smooth.Pools {
  public class Pool<T> {
    readonly Stack<T> values = new Stack<T>();
    readonly Func<T> create;
    readonly Action<T> reset;

    public Pool(Func<T> create, Action<T> reset) {
      this.create = create;
      this.reset = reset;
    }

    public T Borrow() => values.Count > 0 ? values.Pop() : create();

    public Disposable<T> BorrowDisposable() => Disposable<T>.Borrow(Borrow(), Release);

    public void Release(T value) {
      reset(value);
      values.Push(value);
    }
  }

  public static class ListPool<T> {
    public static readonly Pool<List<T>> Instance = new Pool<List<T>>(() => new List<T>(), l => l.Clear());
  }
}
