/*
 * Wraps a Unity coroutine so that disposing of it stops it and onFinish actions run once it ends.
 * Both a natural end in run and a call to stop lead to finish, which runs the queued actions a
 * single time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace com.beltelor.TLPLib.Concurrent {
  /// <summary>A coroutine running on a MonoBehaviour; disposing of it stops it.</summary>
  public class Coroutine : IDisposable {
    readonly List<Action> onFinishActions = new List<Action>();
    MonoBehaviour behaviour;
    UnityEngine.Coroutine unityCoroutine;

    public bool finished { get; private set; }

    public Coroutine(MonoBehaviour behaviour, IEnumerator enumerator) {
      this.behaviour = behaviour;
      var started = behaviour.StartCoroutine(run(enumerator));
      // Unity runs the enumerator up to its first yield inside StartCoroutine, so an enumerator
      // that ends at once has already finished here and its handle is not kept.
      if (!finished) unityCoroutine = started;
    }

    IEnumerator run(IEnumerator enumerator) {
      while (!finished && enumerator.MoveNext()) {
        yield return enumerator.Current;
      }
      finish();
    }

    void finish() {
      if (finished) return;
      // This is set before the actions run, so a stop or finish called from one of them returns at
      // once, and onFinish called from them runs its action straight away.
      finished = true;
      behaviour = null;
      unityCoroutine = null;
      var actions = onFinishActions.ToArray();
      onFinishActions.Clear();
      foreach (var action in actions) action();
    }

    /// <summary>Runs the action when the coroutine finishes or gets stopped (now, if it already has).</summary>
    public void onFinish(Action action) {
      if (finished) action();
      else onFinishActions.Add(action);
    }

    public void stop() {
      if (finished) return;
      if (behaviour && unityCoroutine != null) behaviour.StopCoroutine(unityCoroutine);
      finish();
    }

    public void Dispose() => stop();
  }
}
