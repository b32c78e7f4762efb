using System.Collections;
using System.Collections.Generic;
using com.beltelor.TLPLib.Data;

namespace com.beltelor.TLPLib.Concurrent {
  /// <summary>Walks a coroutine through a length of time: each step (one a frame, as the coroutine
  /// yields) gives how much of it has passed, until all of it has.</summary>
  public struct CoroutineInterval : IEnumerable<Percentage> {
    readonly Duration duration;
    readonly ITimeContext timeContext;
    readonly TimeScale timeScale;

    public CoroutineInterval(Duration duration, TimeScale timeScale = TimeScale.Unity) {
      this.duration = duration;
      this.timeScale = timeScale;
      timeContext = null;
    }

    public CoroutineInterval(Duration duration, ITimeContext timeContext) {
      this.duration = duration;
      this.timeContext = timeContext;
      timeScale = TimeScale.Unity;
    }

    float now => timeContext != null ? timeContext.passedSinceStartup.seconds : timeScale.now();

    public IEnumerator<Percentage> GetEnumerator() {
      var start = now;
      var length = duration.seconds;
      while (true) {
        var passed = now - start;
        if (passed >= length) yield break;
        yield return new Percentage(length <= 0 ? 1 : passed / length);
      }
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
