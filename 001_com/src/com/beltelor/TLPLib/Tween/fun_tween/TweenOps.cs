using System;
using UnityEngine;

namespace com.beltelor.TLPLib.Tween.fun_tween {
  /// <summary>How to interpolate values of one type, and add and subtract them (relative tweens).</summary>
  public class TweenLerp<A> {
    public readonly Func<A, A, float, A> lerp;
    public readonly Func<A, A, A> add, subtract;

    public TweenLerp(Func<A, A, float, A> lerp, Func<A, A, A> add, Func<A, A, A> subtract) {
      this.lerp = lerp;
      this.add = add;
      this.subtract = subtract;
    }
  }

  /// <summary>
  /// A value going from start to end over duration seconds. When relative, the values are
  /// amounts added to the target rather than values set on it.
  /// </summary>
  public class Tween<A> {
    public readonly TweenLerp<A> ops;
    public readonly A start, end;
    public readonly bool isRelative;
    public readonly Ease ease;
    public readonly float duration;

    public Tween(TweenLerp<A> ops, A start, A end, bool isRelative, Ease ease, float duration) {
      this.ops = ops;
      this.start = start;
      this.end = end;
      this.isRelative = isRelative;
      this.ease = ease;
      this.duration = duration;
    }

    public A eval(float timePassed) {
      var t = duration <= 0 ? 1 : Mathf.Clamp01(timePassed / duration);
      return ops.lerp(start, end, ease.evaluate(t));
    }
  }

  public static class TweenOps {
    public static readonly TweenLerp<float> float_ =
      new TweenLerp<float>((a, b, t) => a + (b - a) * t, (a, b) => a + b, (a, b) => a - b);
    public static readonly TweenLerp<int> intCeiled =
      new TweenLerp<int>((a, b, t) => Mathf.CeilToInt(a + (b - a) * t), (a, b) => a + b, (a, b) => a - b);
    public static readonly TweenLerp<Vector2> vector2 =
      new TweenLerp<Vector2>((a, b, t) => a + (b - a) * t, (a, b) => a + b, (a, b) => a - b);
    public static readonly TweenLerp<Vector3> vector3 =
      new TweenLerp<Vector3>((a, b, t) => a + (b - a) * t, (a, b) => a + b, (a, b) => a - b);
    public static readonly TweenLerp<Color> color =
      new TweenLerp<Color>((a, b, t) => a + (b - a) * t, (a, b) => a + b, (a, b) => a - b);

    public static Tween<A> tween<A>(
      TweenLerp<A> ops, A start, A end, bool isRelative, Ease ease, float duration
    ) => new Tween<A>(ops, start, end, isRelative, ease, duration);
  }
}
