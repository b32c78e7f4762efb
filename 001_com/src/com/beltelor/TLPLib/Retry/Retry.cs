using System;
using com.beltelor.TLPLib.Concurrent;

namespace com.beltelor.TLPLib.Retry {
  /// <summary>
  /// Runs an action that may fail, again after a delay each time its caller reports a failure,
  /// until the retries are used up; then hands the last failure to onRetriesExhausted.
  /// </summary>
  public class Retry<A> {
    readonly int retries;
    readonly float delaySeconds;
    readonly Action action;
    readonly Act<A> onRetriesExhausted;
    readonly TimeScale timeScale;
    int retriesLeft;

    public Retry(
      int retries, float delaySeconds, Action action, Act<A> onRetriesExhausted,
      TimeScale timeScale = TimeScale.Unity
    ) {
      this.retries = retries;
      this.delaySeconds = delaySeconds;
      this.action = action;
      this.onRetriesExhausted = onRetriesExhausted;
      this.timeScale = timeScale;
    }

    /// <summary>Runs the action with all the retries left.</summary>
    public void start() {
      retriesLeft = retries;
      action();
    }

    /// <summary>The last run failed: runs the action again after the delay, or, with no retries
    /// left, gives the failure to onRetriesExhausted.</summary>
    public void failure(Fn<A> error) {
      if (retriesLeft <= 0) {
        onRetriesExhausted(error());
        return;
      }
      retriesLeft--;
      ASync.WithDelay(delaySeconds, action, timeScale: timeScale);
    }
  }
}
