// Stand-in for DOTween (DG.Tweening): tweens, tweeners and sequences. A tween waits for its delay,
// then moves its value from start to end over its duration with its ease, loop after loop, and
// calls its callbacks; DOTween's hidden component steps every live tween from the engine's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
  public abstract class Tween {
    internal object target;
    internal float timeScale = 1;
    internal bool isBackwards;
    internal TweenCallback onStart, onPlay, onUpdate, onComplete, onKill;

    internal bool active = true;
    internal bool isPlaying;
    internal bool autoKill = true;
    internal float delay, elapsedDelay;
    internal bool delayComplete = true;
    internal int loops = 1;
    internal LoopType loopType = LoopType.Restart;
    internal Ease easeType = Ease.OutQuad;
    internal AnimationCurve easeCurve;
    internal UpdateType updateType = UpdateType.Normal;
    internal bool isIndependentUpdate;
    internal float duration;
    internal float fullPosition;
    internal bool startupDone, playedOnce, isComplete;
    internal bool isRelative;
    internal Sequence sequenceParent;

    internal float fullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

    internal float ease(float fraction) =>
      easeCurve != null ? easeCurve.Evaluate(fraction) : Easing.evaluate(easeType, fraction);

    // Reads the start values the first time the tween runs.
    internal virtual void startup() { startupDone = true; }

    // Puts the value where the tween is at this loop and position.
    internal abstract void apply(int loopIndex, float position, bool forward, bool fireCallbacks);

    internal void setDelay(float d) {
      delay = d;
      elapsedDelay = 0;
      delayComplete = d <= 0;
    }

    internal void step(float dt) {
      if (!active || !isPlaying) return;
      if (target is UnityEngine.Object o && o == null) {
        // The target was destroyed: the tween ends quietly, as DOTween's safe mode does.
        kill(false);
        return;
      }
      dt *= timeScale;
      if (!isBackwards && !delayComplete) {
        elapsedDelay += dt;
        if (elapsedDelay < delay) return;
        dt = elapsedDelay - delay;
        elapsedDelay = delay;
        delayComplete = true;
      }
      var to = fullPosition + (isBackwards ? -dt : dt);
      moveTo(to, true);
    }

    // Moves the play head to a place on the whole timeline (loops included, delay excluded).
    // fireInner lets a nested sequence call the callbacks it passes while its parent calls its own.
    internal void moveTo(float to, bool fireCallbacks, bool fireInner = false) {
      if (!active) return;
      if (!startupDone) startup();
      if (fireCallbacks && !playedOnce && !isBackwards) {
        playedOnce = true;
        onStart?.Invoke();
      }
      var full = fullDuration;
      if (to < 0) to = 0;
      var reachedEnd = loops >= 0 && to >= full;
      if (reachedEnd) to = full;
      var prevPosition = fullPosition;
      fullPosition = to;
      isComplete = reachedEnd;

      int loopIndex;
      float position;
      locate(to, out loopIndex, out position);
      applyAcrossLoops(prevPosition, to, fireCallbacks || fireInner);
      apply(loopIndex, position, to >= prevPosition, fireCallbacks || fireInner);

      if (!fireCallbacks) return;
      onUpdate?.Invoke();
      if (reachedEnd && !isBackwards) {
        isPlaying = false;
        // Only the end of the last loop is reported here; DOTween also fires an OnStepComplete
        // callback at the end of every single loop, which this stub does not have.
        onComplete?.Invoke();
        if (autoKill && sequenceParent == null) kill(false);
      }
      else if (isBackwards && to <= 0) {
        // Reaching the start while playing backwards only pauses the tween in this stub; DOTween
        // also fires its OnRewind callback then, and this stub has no such callback.
        isPlaying = false;
      }
    }

    // A sequence walks its items through every loop it passes; a tweener needs only the end place.
    internal virtual void applyAcrossLoops(float from, float to, bool fireCallbacks) { }

    internal void locate(float full, out int loopIndex, out float position) {
      if (duration <= 0) {
        loopIndex = 0;
        position = full > 0 || isComplete ? duration : 0;
        return;
      }
      loopIndex = (int) Math.Floor(full / duration);
      position = full - loopIndex * duration;
      if (loops >= 0 && loopIndex >= loops) {
        loopIndex = loops - 1;
        position = duration;
      }
      if (loopIndex < 0) { loopIndex = 0; position = 0; }
    }

    internal void kill(bool complete) {
      if (!active) return;
      if (complete) this.complete();
      if (!active) return;
      active = false;
      isPlaying = false;
      TweenManager.remove(this);
      if (this is Sequence s) s.killItems();
      onKill?.Invoke();
    }

    internal void complete() {
      if (!active || loops < 0) return;
      delayComplete = true;
      var wasComplete = isComplete;
      isBackwards = false;
      moveTo(fullDuration, false);
      isPlaying = false;
      if (!wasComplete) onComplete?.Invoke();
      if (autoKill && sequenceParent == null) kill(false);
    }

    internal void rewind(bool includeDelay) {
      if (!active) return;
      isPlaying = false;
      isComplete = false;
      playedOnce = false;
      if (includeDelay) setDelay(delay);
      if (startupDone) moveTo(0, false);
      else fullPosition = 0;
    }

    internal void play() {
      if (!active || sequenceParent != null) return;
      if (isComplete && !isBackwards) return;
      if (!isPlaying) {
        isPlaying = true;
        onPlay?.Invoke();
      }
    }
  }

  public abstract class Tweener : Tween {
    // Sets the start value (read from the target otherwise) and, when given, a new duration.
    public Tweener ChangeStartValue(object newStartValue, float newDuration = -1) {
      changeStartValue(newStartValue);
      if (newDuration >= 0) duration = newDuration;
      return this;
    }

    internal abstract void changeStartValue(object newStartValue);
    internal abstract void from();
  }

  public class Sequence : Tween {
    internal class Item {
      public float at;
      public Tween tween;
      public TweenCallback callback;
      public float length => tween == null ? 0 : tween.delay + tween.fullDuration;
    }

    internal readonly List<Item> items = new List<Item>();
    internal float lastItemAt;
    float headAt;
    bool atLoopStart = true;

    internal Sequence() {
      easeType = Ease.Linear;
    }

    internal void insert(float at, Tween t) {
      if (t.sequenceParent != null || !t.active) return;
      TweenManager.remove(t);
      t.sequenceParent = this;
      t.isPlaying = false;
      items.Add(new Item { at = at, tween = t });
      lastItemAt = at;
      duration = Math.Max(duration, at + t.delay + t.fullDuration);
    }

    internal void insertCallback(float at, TweenCallback cb) {
      items.Add(new Item { at = at, callback = cb });
      duration = Math.Max(duration, at);
    }

    internal override void apply(int loopIndex, float position, bool forward, bool fireCallbacks) {
      var t = duration <= 0 ? 1 : ease(position / duration) * duration;
      var local = loopType == LoopType.Yoyo && loopIndex % 2 == 1 ? duration - t : t;
      walk(headAt, local, fireCallbacks);
    }

    internal override void applyAcrossLoops(float from, float to, bool fireCallbacks) {
      if (duration <= 0) return;
      int fromLoop, toLoop;
      float p;
      locate(from, out fromLoop, out p);
      locate(to, out toLoop, out p);
      while (fromLoop < toLoop) {
        // Finishes this loop, then starts the next one from its beginning.
        var yoyoBack = loopType == LoopType.Yoyo && fromLoop % 2 == 1;
        walk(headAt, yoyoBack ? 0 : duration, fireCallbacks);
        fromLoop++;
        if (loopType == LoopType.Restart) { walk(headAt, 0, false); atLoopStart = true; }
      }
      while (fromLoop > toLoop) {
        var yoyoBack = loopType == LoopType.Yoyo && fromLoop % 2 == 1;
        walk(headAt, yoyoBack ? duration : 0, fireCallbacks);
        fromLoop--;
        if (loopType == LoopType.Restart) walk(headAt, duration, false);
      }
    }

    // Brings every item that lies between the two places of the sequence to the second one.
    void walk(float from, float to, bool fireCallbacks) {
      if (to >= from) {
        var includeStart = atLoopStart && from <= 0;
        atLoopStart = false;
        foreach (var item in items.ToArray()) {
          var end = item.at + item.length;
          if (item.callback != null) {
            if (fireCallbacks && ((item.at > from && item.at <= to) || (includeStart && item.at <= 0 && to >= 0)))
              item.callback();
            continue;
          }
          if (end < from || item.at > to) continue;
          if (end <= from && from > item.at && item.tween.isComplete) continue;
          gotoItem(item, to - item.at, true, fireCallbacks);
        }
      }
      else {
        for (var i = items.Count - 1; i >= 0; i--) {
          var item = items[i];
          var end = item.at + item.length;
          if (item.callback != null) {
            if (fireCallbacks && item.at < from && item.at >= to) item.callback();
            continue;
          }
          if (end < to || item.at > from) continue;
          gotoItem(item, to - item.at, false, fireCallbacks);
        }
        if (to <= 0) atLoopStart = true;
      }
      headAt = to;
    }

    static void gotoItem(Item item, float local, bool forward, bool fireCallbacks) {
      var t = item.tween;
      if (!t.active) return;
      var inTween = local - t.delay;
      if (inTween < 0) {
        if (!t.startupDone) return;
        inTween = 0;
      }
      var wasComplete = t.isComplete;
      var wasPlayed = t.playedOnce;
      if (!t.startupDone) t.startup();
      if (fireCallbacks && forward && !wasPlayed) {
        t.playedOnce = true;
        t.onStart?.Invoke();
      }
      t.moveTo(Math.Min(inTween, t.fullDuration), false, fireCallbacks);
      if (!forward && inTween <= 0) t.playedOnce = false;
      if (!fireCallbacks) return;
      t.onUpdate?.Invoke();
      if (forward && t.isComplete && !wasComplete) t.onComplete?.Invoke();
    }

    internal void killItems() {
      foreach (var item in items) if (item.tween != null) item.tween.kill(false);
    }
  }
}
