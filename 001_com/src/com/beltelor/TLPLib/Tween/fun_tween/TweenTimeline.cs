/*
 * A timeline plays nested elements at fixed start times. A Builder collects (start, element) pairs
 * and build freezes them. Each call to setRelativeTimePassed then hands every element its own
 * local times, clamped to its length, in the order the elements were added.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.TLPLib.Data;
using UnityEngine;

namespace com.beltelor.TLPLib.Tween.fun_tween {
  /// <summary>Elements placed at start times; its duration ends with the last one.</summary>
  public class TweenTimeline : TweenTimelineElement {
    public struct Effect {
      public readonly float startsAt;
      public readonly TweenTimelineElement element;
      public float endsAt => startsAt + element.duration;

      public Effect(float startsAt, TweenTimelineElement element) {
        this.startsAt = startsAt;
        this.element = element;
      }
    }

    public readonly ImmutableArray<Effect> effects;
    public float duration { get; }

    TweenTimeline(ImmutableArray<Effect> effects) {
      this.effects = effects;
      var d = 0f;
      // An empty timeline has duration 0. A callback placed after all tweens still stretches the
      // duration to its start time.
      foreach (var e in effects) d = Mathf.Max(d, e.endsAt);
      duration = d;
    }

    public void setRelativeTimePassed(
      float previousTimePassed, float timePassed, bool playingForwards, bool applyEffectsForRelativeTweens
    ) {
      var prev = previousTimePassed;
      var now = timePassed;
      if (prev == now) {
        // Applying a state: every tween takes its value at that time, callbacks stay silent.
        foreach (var e in effects) {
          // Zero-length elements such as callbacks are skipped, so applying a state fires none.
          // Clamping gives elements not yet started their start value and finished ones their end
          // value.
          if (e.element.duration <= 0) continue;
          var local = Mathf.Clamp(now - e.startsAt, 0, e.element.duration);
          e.element.setRelativeTimePassed(local, local, playingForwards, false);
        }
        return;
      }

      foreach (var e in effects) {
        var start = e.startsAt;
        var end = e.endsAt;
        bool touched;
        // Playing forwards, an element is touched once the playhead reaches its start, if it had
        // not already ended. The extra test lets a zero-length element at 0 fire when play starts
        // from 0, where prev < end alone is false. The backwards test mirrors this at the end of
        // the timeline.
        if (playingForwards) touched = now >= start && (prev < end || prev == 0 && end == 0);
        else touched = now <= end && (prev > start || prev == duration && start == duration);
        if (!touched) continue;
        // Both times are clamped to the element's own range, so a step that jumps past an element
        // still leaves it at its end: start 1, length 2, times 2.5 to 3.4 give local 1.5 to 2.
        e.element.setRelativeTimePassed(
          Mathf.Clamp(prev - start, 0, e.element.duration), Mathf.Clamp(now - start, 0, e.element.duration),
          playingForwards, applyEffectsForRelativeTweens
        );
      }
    }

    public static Builder builder() => Builder.create();

    /// <summary>Each element starts when the one before it ends.</summary>
    public static Builder sequential(params TweenTimelineElement[] elements) {
      var builder = Builder.create();
      foreach (var e in elements) builder.append(e);
      return builder;
    }

    /// <summary>All elements start at 0.</summary>
    public static Builder parallel(params TweenTimelineElement[] elements) =>
      parallelEnumerable(elements);

    public static Builder parallelEnumerable(IEnumerable<TweenTimelineElement> elements) {
      var builder = Builder.create();
      foreach (var e in elements) builder.insert(0, e);
      return builder;
    }

    public class Builder {
      readonly ImmutableArray<Effect>.Builder effects = ImmutableArray.CreateBuilder<Effect>();
      /// <summary>
      /// Grows with each insert and is where append and appendWithDelay place the next element.
      /// </summary>
      float totalDuration;

      public static Builder create() => new Builder();

      /// <summary>Places the element at the given time; the timeline grows to hold it.</summary>
      public Builder insert(float at, TweenTimelineElement element) {
        effects.Add(new Effect(at, element));
        totalDuration = Mathf.Max(totalDuration, at + element.duration);
        return this;
      }

      /// <summary>Places the element after everything placed so far.</summary>
      public Builder append(TweenTimelineElement element) => insert(totalDuration, element);

      public Builder appendWithDelay(Duration delay, TweenTimelineElement element) =>
        insert(totalDuration + delay.seconds, element);

      public TweenTimeline build() => new TweenTimeline(effects.ToImmutable());
    }
  }
}
