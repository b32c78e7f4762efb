using System;
using System.Collections;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace com.beltelor.TLPLib.Concurrent {
  /// <summary>A clock and a way to run things after some time by it.</summary>
  public interface ITimeContext {
    Duration passedSinceStartup { get; }
    IDisposable after(Duration duration, Action action, string name = null);
  }

  public static class ITimeContextExts {
    public static ITimeContext orDefault(this ITimeContext tc) => tc ?? TimeContext.playMode;

    /// <summary>Calls the function every given duration, the first time after it, until it returns
    /// false or the coroutine is stopped.</summary>
    public static Coroutine every(this ITimeContext tc, Duration duration, Fn<bool> f, string name = null) =>
      ASync.StartCoroutine(everyEnumerator(tc, duration, f));

    static IEnumerator everyEnumerator(ITimeContext tc, Duration duration, Fn<bool> f) {
      do {
        var end = tc.passedSinceStartup.seconds + duration.seconds;
        while (tc.passedSinceStartup.seconds < end) yield return null;
      } while (f());
    }
  }

  public class TimeContext : ITimeContext {
    /// <summary>Game time: slows down and stops with Time.timeScale.</summary>
    public static readonly TimeContext playMode = new TimeContext(TimeScale.Unity);
    /// <summary>Real time that stands still while an ad is showing.</summary>
    public static ITimeContext realTimeButPauseWhenAdIsShowing => RealTimeButPauseWhenAdIsShowing.instance;

    readonly TimeScale timeScale;
    readonly Option<MonoBehaviour> behaviour;

    TimeContext(TimeScale timeScale, MonoBehaviour behaviour = null) {
      this.timeScale = timeScale;
      this.behaviour = behaviour ? Functional.F.some(behaviour) : Functional.F.none<MonoBehaviour>();
    }

    public TimeContext withBehaviour(MonoBehaviour behaviour) => new TimeContext(timeScale, behaviour);

    public Duration passedSinceStartup => Duration.fromSeconds(timeScale.now());

    public IDisposable after(Duration duration, Action action, string name = null) =>
      ASync.WithDelay(duration, action, behaviour.getOrElse((MonoBehaviour) null), timeScale);
  }

  /// <summary>Real time that stands still while paused; the ad code pauses it while an ad is
  /// showing, so timers by it do not run out behind the ad.</summary>
  public class RealTimeButPauseWhenAdIsShowing : ITimeContext {
    public static readonly RealTimeButPauseWhenAdIsShowing instance = new RealTimeButPauseWhenAdIsShowing();

    float pausedFor;
    Option<float> pausedAt = Functional.F.none<float>();

    RealTimeButPauseWhenAdIsShowing() {}

    public void setPaused(bool paused) {
      var now = Time.realtimeSinceStartup;
      if (paused) {
        if (pausedAt.isNone) pausedAt = Functional.F.some(now);
      }
      else {
        foreach (var at in pausedAt) pausedFor += now - at;
        pausedAt = Functional.F.none<float>();
      }
    }

    public Duration passedSinceStartup =>
      Duration.fromSeconds(pausedAt.getOrElse(Time.realtimeSinceStartup) - pausedFor);

    public IDisposable after(Duration duration, Action action, string name = null) =>
      ASync.StartCoroutine(afterEnumerator(duration, action));

    IEnumerator afterEnumerator(Duration duration, Action action) {
      var end = passedSinceStartup.seconds + duration.seconds;
      while (passedSinceStartup.seconds < end) yield return null;
      action();
    }
  }
}
