using System;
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

    /// <summary>Runs the action every given duration until disposed of.</summary>
    public static IDisposable every(this ITimeContext tc, Duration duration, Action action, string name = null) {
      var repeater = new Repeater(tc, duration, action, name);
      repeater.schedule();
      return repeater;
    }

    sealed class Repeater : IDisposable {
      readonly ITimeContext tc;
      readonly Duration duration;
      readonly Action action;
      readonly string name;
      IDisposable current;
      bool disposed;

      public Repeater(ITimeContext tc, Duration duration, Action action, string name) {
        this.tc = tc;
        this.duration = duration;
        this.action = action;
        this.name = name;
      }

      public void schedule() {
        current = tc.after(duration, () => {
          if (disposed) return;
          action();
          if (!disposed) schedule();
        }, name);
      }

      public void Dispose() {
        disposed = true;
        current?.Dispose();
      }
    }
  }

  public class TimeContext : ITimeContext {
    /// <summary>Game time: slows down and stops with Time.timeScale.</summary>
    public static readonly TimeContext playMode = new TimeContext(TimeScale.Unity);
    /// <summary>Real time.</summary>
    public static readonly TimeContext unscaledTime = new TimeContext(TimeScale.UnscaledTime);
    /// <summary>Real time; frames, and so this clock's actions, stop while the app is paused behind an
    /// ad.</summary>
    public static readonly TimeContext realTimeButPauseWhenAdIsShowing = new TimeContext(TimeScale.UnscaledTime);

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
}
