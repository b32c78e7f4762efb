using System;
using System.Collections.Generic;

namespace com.beltelor.TLPLib.dispose {
  /// <summary>Keeps disposables to dispose of them all at once.</summary>
  public interface IDisposableTracker : IDisposable {
    void track(IDisposable a);
  }

  public sealed class DisposableTracker : IDisposableTracker {
    readonly List<IDisposable> list = new List<IDisposable>();

    public void track(IDisposable a) => list.Add(a);

    /// <summary>Disposes everything tracked so far; the tracker can be used again afterwards.</summary>
    public void Dispose() {
      var copy = list.ToArray();
      list.Clear();
      foreach (var a in copy) a.Dispose();
    }
  }

  /// <summary>Tracks nothing: what is given to it lives until it is disposed of by hand.</summary>
  public sealed class NoOpDisposableTracker : IDisposableTracker {
    public static readonly NoOpDisposableTracker instance = new NoOpDisposableTracker();
    NoOpDisposableTracker() {}

    public void track(IDisposable a) {}
    public void Dispose() {}
  }

  /// <summary>Keeps what it tracks for the lifetime of the program and never disposes of it.</summary>
  public sealed class NeverDisposeDisposableTracker : IDisposableTracker {
    public static readonly NeverDisposeDisposableTracker instance = new NeverDisposeDisposableTracker();
    NeverDisposeDisposableTracker() {}

    readonly List<IDisposable> list = new List<IDisposable>();

    public void track(IDisposable a) => list.Add(a);
    public void Dispose() {}
  }
}

namespace com.beltelor.TLPLib.dispose {
  /// <summary>Extensions on disposables; the files name it (in a using alias) and call none yet.</summary>
  public static class DisposableExts {}
}
