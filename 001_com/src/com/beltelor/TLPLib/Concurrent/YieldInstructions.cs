using System.Collections;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace com.beltelor.TLPLib.Concurrent {
  /// <summary>Waits the seconds in real time; the same object can be yielded again and waits anew.</summary>
  public class WaitForSecondsRealtimeReusable : CustomYieldInstruction {
    readonly float seconds;
    float until = -1;

    public WaitForSecondsRealtimeReusable(float seconds) { this.seconds = seconds; }

    public override bool keepWaiting { get {
      if (until < 0) until = Time.realtimeSinceStartup + seconds;
      if (Time.realtimeSinceStartup < until) return true;
      until = -1;
      return false;
    } }
  }

  /// <summary>Waits the seconds in unscaled game time (not slowed by Time.timeScale); reusable.</summary>
  public class WaitForSecondsUnscaled : CustomYieldInstruction {
    readonly float seconds;
    float until = -1;

    public WaitForSecondsUnscaled(float seconds) { this.seconds = seconds; }

    public override bool keepWaiting { get {
      if (until < 0) until = Time.unscaledTime + seconds;
      if (Time.unscaledTime < until) return true;
      until = -1;
      return false;
    } }
  }

  /// <summary>A coroutine started on the given behaviour.</summary>
  public class UnityCoroutine : Coroutine {
    public UnityCoroutine(MonoBehaviour behaviour, IEnumerator enumerator) : base(behaviour, enumerator) {}
  }

  /// <summary>A value whose making can be called off.</summary>
  public struct Cancellable<A> {
    public readonly A value;
    readonly System.Func<bool> _cancel;

    /// <param name="cancel">Calls the making off; tells whether it could still be called off.</param>
    public Cancellable(A value, System.Func<bool> cancel) {
      this.value = value;
      _cancel = cancel;
    }

    /// <summary>Calls the making off; false when it could not be (it had finished already).</summary>
    public bool cancel() => _cancel != null && _cancel();
  }

  public static class Cancellable {
    /// <summary>The future, as one that is never called off: it does not complete if it was.</summary>
    public static Future<A> asNonCancellable<A>(this Cancellable<Future<Either<Cancelled, A>>> c) =>
      c.value.flatMap(e => e.fold(_ => Future<A>.unfulfilled, Future<A>.successful));
  }

  /// <summary>The result of something that was called off.</summary>
  public struct Cancelled {
    public override string ToString() => nameof(Cancelled);
  }
}
