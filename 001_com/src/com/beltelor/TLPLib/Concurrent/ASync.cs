using System;
using System.Collections;
using System.Collections.Generic;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace com.beltelor.TLPLib.Concurrent {
  /// <summary>Which clock a delay is measured by.</summary>
  public enum TimeScale : byte { Unity, Realtime, FixedTime, UnscaledTime }

  public static class TimeScaleExts {
    public static float now(this TimeScale s) {
      switch (s) {
        case TimeScale.Realtime: return Time.realtimeSinceStartup;
        case TimeScale.FixedTime: return Time.fixedTime;
        case TimeScale.UnscaledTime: return Time.unscaledTime;
        default: return Time.time;
      }
    }
  }

  /// <summary>Runs coroutines on the engine's frame loop.</summary>
  public static class ASync {
    static ASyncHelperBehaviour _behaviour;

    /// <summary>The behaviour that runs coroutines nobody else owns; made on first use and kept
    /// across scenes.</summary>
    public static ASyncHelperBehaviour behaviour { get {
      if (!_behaviour) {
        var go = new GameObject("ASync Helper");
        UnityEngine.Object.DontDestroyOnLoad(go);
        _behaviour = go.AddComponent<ASyncHelperBehaviour>();
      }
      return _behaviour;
    } }

    static MonoBehaviour behaviourFor(GameObject go) {
      var b = go.GetComponent<ASyncHelperBehaviour>();
      return b ? b : go.AddComponent<ASyncHelperBehaviour>();
    }

    public static Coroutine StartCoroutine(IEnumerator coroutine) => new Coroutine(behaviour, coroutine);

    public static Coroutine WithDelay(float seconds, Action action, MonoBehaviour behaviour = null, TimeScale timeScale = TimeScale.Unity) =>
      new Coroutine(behaviour ? behaviour : ASync.behaviour, WithDelayEnumerator(seconds, action, timeScale));

    public static Coroutine WithDelay(Duration duration, Action action, MonoBehaviour behaviour = null, TimeScale timeScale = TimeScale.Unity) =>
      WithDelay(duration.seconds, action, behaviour, timeScale);

    /// <summary>Runs the action after the time, counted in fixed updates; the returned action stops it.</summary>
    public static Action WithDelayFixedUpdate(GameObject go, float seconds, Action action) =>
      new Coroutine(behaviourFor(go), WithDelayFixedUpdateEnumerator(seconds, action)).stop;

    static IEnumerator WithDelayEnumerator(float seconds, Action action, TimeScale timeScale) {
      var end = timeScale.now() + seconds;
      while (timeScale.now() < end) yield return null;
      action();
    }

    static IEnumerator WithDelayFixedUpdateEnumerator(float seconds, Action action) {
      var end = Time.fixedTime + seconds;
      while (Time.fixedTime < end) yield return new WaitForFixedUpdate();
      action();
    }

    public static Coroutine NextFrame(Action action) => NextFrame(behaviour, action);
    public static Coroutine NextFrame(GameObject go, Action action) => NextFrame(behaviourFor(go), action);
    public static Coroutine NextFrame(MonoBehaviour behaviour, Action action) =>
      new Coroutine(behaviour, NextFrameEnumerator(action));

    static IEnumerator NextFrameEnumerator(Action action) {
      yield return null;
      action();
    }

    /// <summary>Calls the function every frame, the first time on this one, until it returns false.</summary>
    public static Coroutine EveryFrame(Fn<bool> f) => EveryFrame(behaviour, f);
    public static Coroutine EveryFrame(GameObject go, Fn<bool> f) => EveryFrame(behaviourFor(go), f);
    public static Coroutine EveryFrame(MonoBehaviour behaviour, Fn<bool> f) =>
      new Coroutine(behaviour, EveryFrameEnumerator(f));

    static IEnumerator EveryFrameEnumerator(Fn<bool> f) {
      while (f()) yield return null;
    }

    /// <summary>Calls the action every frame, forever.</summary>
    public static IEnumerator everyFrameEnumerator(Action action) {
      while (true) {
        action();
        yield return null;
      }
    }

    /// <summary>Calls the function every given seconds, the first time after them, until it returns false.</summary>
    public static Coroutine EveryXSeconds(float seconds, Fn<bool> f) => EveryXSeconds(seconds, behaviour, f);
    public static Coroutine EveryXSeconds(float seconds, MonoBehaviour behaviour, Fn<bool> f) =>
      new Coroutine(behaviour, EveryXSecondsEnumerator(seconds, f));

    static IEnumerator EveryXSecondsEnumerator(float seconds, Fn<bool> f) {
      do {
        var end = Time.time + seconds;
        while (Time.time < end) yield return null;
      } while (f());
    }

    /// <summary>The coroutine, then the action.</summary>
    public static IEnumerator afterThis(IEnumerator enumerator, Action action) {
      yield return enumerator;
      action();
    }

    public static Future<Unit> toFuture(IEnumerator enumerator) => Future.fromCoroutine(enumerator);

    static readonly Queue<Action> mainThreadActions = new Queue<Action>();

    /// <summary>Runs the action on the main thread, on the next frame.</summary>
    public static void OnMainThread(Action action) {
      lock (mainThreadActions) mainThreadActions.Enqueue(action);
      // Touching the behaviour makes sure there is something to run the queue.
      if (!_behaviour) behaviour.ToString();
    }

    internal static void runMainThreadActions() {
      while (true) {
        Action action;
        lock (mainThreadActions) {
          if (mainThreadActions.Count == 0) return;
          action = mainThreadActions.Dequeue();
        }
        action();
      }
    }
  }

  /// <summary>Runs the coroutines of <see cref="ASync"/> and the actions queued for the main thread.</summary>
  public class ASyncHelperBehaviour : MonoBehaviour {
    void Update() {
      if (this == ASync.behaviour) ASync.runMainThreadActions();
    }
  }
}
