// Stand-in for DOTween (DG.Tweening): the settings, control and sequence methods that its
// callers chain on tweens.
using UnityEngine;

namespace DG.Tweening {
  public static class TweenSettingsExtensions {
    public static T SetEase<T>(this T t, Ease ease) where T : Tween {
      t.easeType = ease;
      t.easeCurve = null;
      return t;
    }

    public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween {
      t.easeCurve = animCurve;
      return t;
    }

    // Loops -1 is forever.
    public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween {
      if (t.startupDone && t.sequenceParent == null) return t;
      t.loops = loops == 0 ? 1 : loops;
      t.loopType = loopType;
      return t;
    }

    public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween {
      t.autoKill = autoKillOnCompletion;
      return t;
    }

    public static T SetDelay<T>(this T t, float delay) where T : Tween {
      if (!t.startupDone) t.setDelay(delay);
      return t;
    }

    public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween {
      if (!t.startupDone) t.isRelative = isRelative;
      return t;
    }

    // An independent update runs on unscaled time.
    public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween =>
      t.SetUpdate(UpdateType.Normal, isIndependentUpdate);

    public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween {
      t.updateType = updateType;
      t.isIndependentUpdate = isIndependentUpdate;
      return t;
    }

    public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
    public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { t.onPlay = action; return t; }
    public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }

    // The target jumps to the given end value now and the tween brings it back.
    public static T From<T>(this T t) where T : Tweener {
      t.from();
      return t;
    }

    public static Sequence Append(this Sequence s, Tween t) {
      s.insert(s.duration, t);
      return s;
    }

    // Starts with the last tween added before it.
    public static Sequence Join(this Sequence s, Tween t) {
      s.insert(s.lastItemAt, t);
      return s;
    }

    public static Sequence Insert(this Sequence s, float atPosition, Tween t) {
      s.insert(atPosition, t);
      return s;
    }

    public static Sequence AppendInterval(this Sequence s, float interval) {
      s.duration += interval;
      return s;
    }

    public static Sequence AppendCallback(this Sequence s, TweenCallback callback) {
      s.insertCallback(s.duration, callback);
      return s;
    }

    public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) {
      s.insertCallback(atPosition, callback);
      return s;
    }
  }

  public static class TweenExtensions {
    public static T Play<T>(this T t) where T : Tween {
      t.play();
      return t;
    }

    public static T Pause<T>(this T t) where T : Tween {
      if (t.active && t.isPlaying) t.isPlaying = false;
      return t;
    }

    public static void PlayForward(this Tween t) {
      if (!t.active) return;
      t.isBackwards = false;
      t.play();
    }

    public static void PlayBackwards(this Tween t) {
      if (!t.active) return;
      t.isBackwards = true;
      t.isComplete = false;
      if (t.fullPosition > 0) t.play();
    }

    public static void Restart(this Tween t, bool includeDelay = true) {
      if (!t.active) return;
      t.isBackwards = false;
      t.rewind(includeDelay);
      t.play();
    }

    public static void Rewind(this Tween t, bool includeDelay = true) => t.rewind(includeDelay);

    public static void Kill(this Tween t, bool complete = false) => t.kill(complete);

    public static void Goto(this Tween t, float to, bool andPlay = false) {
      if (!t.active) return;
      t.delayComplete = true;
      t.moveTo(to, false);
      if (andPlay) t.play();
      else t.isPlaying = false;
    }

    public static float Duration(this Tween t, bool includeLoops = true) =>
      includeLoops ? t.fullDuration : t.duration;

    // For a coroutine: waits until the tween has completed or been killed.
    public static CustomYieldInstruction WaitForCompletion(this Tween t) => new WaitForCompletionInstruction(t);

    class WaitForCompletionInstruction : CustomYieldInstruction {
      readonly Tween t;
      public WaitForCompletionInstruction(Tween t) { this.t = t; }
      public override bool keepWaiting => t.active && !t.isComplete;
    }
  }
}
