using System.Collections.Generic;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace com.beltelor.TLPLib.Tween.fun_tween {
  /// <summary>Which frame loop advances a <see cref="TweenManager"/>, and with which clock.</summary>
  public enum TweenTime : byte {
    OnUpdate, OnUpdateUnscaled, OnLateUpdate, OnLateUpdateUnscaled, OnFixedUpdate
  }

  /// <summary>Plays a timeline element: advances it every frame while playing, loops it, reports start and end.</summary>
  public class TweenManager : System.IDisposable {
    public struct Loop {
      public enum Mode : byte { Normal, YoYo }

      /// <summary>How many times the timeline plays; 0 is forever.</summary>
      public readonly uint times;
      public readonly Mode mode;

      public Loop(uint times, Mode mode) {
        this.times = times;
        this.mode = mode;
      }

      public bool isForever => times == 0;

      public static readonly Loop single = new Loop(1, Mode.Normal);
      /// <summary>Forwards, then back once.</summary>
      public static readonly Loop singleYoYo = new Loop(2, Mode.YoYo);
      public static readonly Loop foreverYoYo = new Loop(0, Mode.YoYo);
      public static Loop forever(Mode mode = Mode.Normal) => new Loop(0, mode);

      public override string ToString() => $"{nameof(Loop)}({(isForever ? "forever" : times.ToString())}, {mode})";
    }

    public readonly TweenTimelineElement timeline;
    public readonly TweenTime time;
    public Loop looping;
    /// <summary>Multiplies the time that passes each frame.</summary>
    public float timescale = 1;

    readonly Subject<TweenCallback.Event> _onStart = new Subject<TweenCallback.Event>();
    readonly Subject<TweenCallback.Event> _onEnd = new Subject<TweenCallback.Event>();
    public IObservable<TweenCallback.Event> onStart => _onStart;
    public IObservable<TweenCallback.Event> onEnd => _onEnd;

    float currentTime;
    bool forwards = true, playing;
    uint playsDone;

    public TweenManager(TweenTimelineElement timeline, TweenTime time, Loop looping) {
      this.timeline = timeline;
      this.time = time;
      this.looping = looping;
    }

    /// <summary>Runs the action each time the manager stops at the end of its plays.</summary>
    public TweenManager addOnEndCallback(Act<TweenCallback.Event> act) {
      _onEnd.subscribe(dispose.NoOpDisposableTracker.instance, act);
      return this;
    }

    /// <summary>
    /// Plays from the start (forwards) or from the end (backwards). A tween that is already playing
    /// goes on as it is unless restartIfPlaying.
    /// </summary>
    public TweenManager play(bool goingForward = true, bool restartIfPlaying = true) {
      if (playing && !restartIfPlaying) return this;
      forwards = goingForward;
      playsDone = 0;
      currentTime = forwards ? 0 : timeline.duration;
      playing = true;
      _onStart.push(new TweenCallback.Event(goingForward));
      TweenManagerRunner.add(this);
      return this;
    }

    /// <summary>Plays forwards from the given time.</summary>
    public TweenManager play(float startTime) {
      play(true);
      var t = Mathf.Clamp(startTime, 0, timeline.duration);
      timeline.setRelativeTimePassed(currentTime, t, true, true);
      currentTime = t;
      return this;
    }

    /// <summary>Goes on from where it was, in the direction it had.</summary>
    public TweenManager resume() {
      playing = true;
      TweenManagerRunner.add(this);
      return this;
    }

    /// <summary>Turns the direction around and goes on playing.</summary>
    public TweenManager reverse() {
      forwards = !forwards;
      return resume();
    }

    public void stop() {
      playing = false;
      TweenManagerRunner.remove(this);
    }

    /// <summary>Advances by deltaTime (scaled by timescale). Called by the frame loop while playing.</summary>
    public void update(float deltaTime) {
      if (!playing) return;
      var duration = timeline.duration;
      var delta = deltaTime * timescale;
      var target = currentTime + (forwards ? delta : -delta);
      var reachedEnd = forwards ? target >= duration : target <= 0;
      var clamped = Mathf.Clamp(target, 0, duration);
      timeline.setRelativeTimePassed(currentTime, clamped, forwards, true);
      currentTime = clamped;
      if (!reachedEnd) return;

      playsDone++;
      if (!looping.isForever && playsDone >= looping.times) {
        stop();
        _onEnd.push(new TweenCallback.Event(forwards));
        return;
      }
      if (looping.mode == Loop.Mode.YoYo) {
        forwards = !forwards;
      }
      else {
        var restart = forwards ? 0 : duration;
        timeline.setRelativeTimePassed(currentTime, restart, !forwards, false);
        currentTime = restart;
      }
    }

    public void Dispose() => stop();

    public override string ToString() =>
      $"{nameof(TweenManager)}({timeline}, {time}, {looping}, t={currentTime}, forwards={forwards})";
  }

  public static class TweenManagerExts {
    public static TweenManager managed(this TweenTimelineElement element) =>
      new TweenManager(element, TweenTime.OnUpdate, TweenManager.Loop.single);

    public static TweenManager managed(
      this TweenTimelineElement element, TweenManager.Loop looping, TweenTime time = TweenTime.OnUpdate
    ) => new TweenManager(element, time, looping);

    /// <summary>The element starts after delay seconds.</summary>
    public static TweenManager managed(this TweenTimelineElement element, TweenTime time, float delay = 0) =>
      new TweenManager(
        delay > 0 ? TweenTimeline.Builder.create().insert(delay, element).build() : element,
        time, TweenManager.Loop.single
      );
  }

  /// <summary>Advances the playing tween managers from the engine's frame loop.</summary>
  public class TweenManagerRunner : MonoBehaviour {
    static TweenManagerRunner instance;
    static readonly HashSet<TweenManager> running = new HashSet<TweenManager>();
    static readonly List<TweenManager> buffer = new List<TweenManager>();

    static void ensureInstance() {
      if (instance) return;
      var go = new GameObject(nameof(TweenManagerRunner));
      DontDestroyOnLoad(go);
      instance = go.AddComponent<TweenManagerRunner>();
    }

    public static void add(TweenManager manager) {
      ensureInstance();
      running.Add(manager);
    }

    public static void remove(TweenManager manager) => running.Remove(manager);

    static void run(TweenTime t1, TweenTime t2, float scaled, float unscaled) {
      buffer.Clear();
      buffer.AddRange(running);
      foreach (var m in buffer) {
        if (!running.Contains(m)) continue;
        if (m.time == t1) m.update(scaled);
        else if (m.time == t2) m.update(unscaled);
      }
    }

    public void Update() =>
      run(TweenTime.OnUpdate, TweenTime.OnUpdateUnscaled, Time.deltaTime, Time.unscaledDeltaTime);

    public void LateUpdate() =>
      run(TweenTime.OnLateUpdate, TweenTime.OnLateUpdateUnscaled, Time.deltaTime, Time.unscaledDeltaTime);

    public void FixedUpdate() =>
      run(TweenTime.OnFixedUpdate, TweenTime.OnFixedUpdate, Time.fixedDeltaTime, Time.fixedDeltaTime);
  }
}
