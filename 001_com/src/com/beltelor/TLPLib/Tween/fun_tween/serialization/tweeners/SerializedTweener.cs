using System;
using com.beltelor.TLPLib.Tween.fun_tween.serialization.eases;
using UnityEngine;

namespace com.beltelor.TLPLib.Tween.fun_tween.serialization.tweeners {
  public static class SerializedTweenerOps {
    /// <summary>Reads the current value from a target.</summary>
    public delegate A Extract<A, in T>(T target);

    public static class Add {
      public static readonly Func<float, float, float> float_ = (a, b) => a + b;
      public static readonly Func<Color, Color, Color> color = (a, b) => a + b;
    }
  }

  /// <summary>Start and end values that new serialized tweeners get.</summary>
  public static class Defaults {
    public const float float_ = 0;
    public static readonly Color color = Color.white;
  }

  /// <summary>
  /// A tweener set up in the inspector: start and end values, ease, duration, target. In
  /// <see cref="Mode.Absolute"/> the values are set as they are; in <see cref="Mode.Relative"/>
  /// they are amounts added to the target; in <see cref="Mode.RelativeToStartingValue"/> they are
  /// added to the value the target has when the element is built.
  /// </summary>
  public abstract class SerializedTweener<A, T> : SerializedTweenTimelineElement {
    public enum Mode : byte { Absolute, Relative, RelativeToStartingValue }

    [SerializeField] A _start, _end;
    [SerializeField] Mode _mode = Mode.Absolute;
    [SerializeField] SerializedEase _ease = new SerializedEase(SimpleSerializedEase.Linear);
    [SerializeField] float _duration = 1;
    [SerializeField] T _target;

    readonly TweenLerp<A> lerp;
    readonly Func<A, A, A> add;
    readonly SerializedTweenerOps.Extract<A, T> extract;
    readonly TweenMutator<A, T> mutator;

    protected SerializedTweener(
      TweenLerp<A> lerp, Func<A, A, A> add, SerializedTweenerOps.Extract<A, T> extract,
      TweenMutator<A, T> mutator, A defaultValue
    ) {
      this.lerp = lerp;
      this.add = add;
      this.extract = extract;
      this.mutator = mutator;
      _start = _end = defaultValue;
    }

    public override TweenTimelineElement toTimelineElement() {
      var start = _start;
      var end = _end;
      if (_mode == Mode.RelativeToStartingValue) {
        var current = extract(_target);
        start = add(current, start);
        end = add(current, end);
      }
      return new Tweener<A, T>(
        new Tween<A>(lerp, start, end, _mode == Mode.Relative, _ease.ease, _duration), _target, mutator
      );
    }

    public override string ToString() => $"{GetType().Name}({_start} -> {_end}, {_mode}, {_duration}s)";
  }
}
