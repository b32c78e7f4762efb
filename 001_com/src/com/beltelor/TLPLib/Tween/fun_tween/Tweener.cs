using System;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Tween.fun_tween.path;
using UnityEngine;
using UnityEngine.UI;

namespace com.beltelor.TLPLib.Tween.fun_tween {
  /// <summary>Sets a tweened value on a target; relative is set when the value is an amount to add.</summary>
  public delegate void TweenMutator<A, in T>(A value, T target, bool relative);

  /// <summary>A <see cref="Tween{A}"/> applied to a target through a mutator.</summary>
  public class Tweener<A, T> : TweenTimelineElement {
    public readonly Tween<A> tween;
    public readonly T target;
    readonly TweenMutator<A, T> mutator;

    public Tweener(Tween<A> tween, T target, TweenMutator<A, T> mutator) {
      this.tween = tween;
      this.target = target;
      this.mutator = mutator;
    }

    public float duration => tween.duration;

    public void setRelativeTimePassed(
      float previousTimePassed, float timePassed, bool playingForwards, bool applyEffectsForRelativeTweens
    ) {
      if (tween.isRelative) {
        if (applyEffectsForRelativeTweens)
          mutator(tween.ops.subtract(tween.eval(timePassed), tween.eval(previousTimePassed)), target, true);
      }
      else {
        mutator(tween.eval(timePassed), target, false);
      }
    }

    public override string ToString() =>
      $"{nameof(Tweener)}({tween.start} -> {tween.end}, {tween.duration}s, relative={tween.isRelative}, {target})";
  }

  public static class Tweener {
    public static Tweener<A, T> a<A, T>(Tween<A> tween, T target, TweenMutator<A, T> mutator) =>
      new Tweener<A, T>(tween, target, mutator);

    static Tweener<Vector3, Transform> vector3(
      Transform t, Vector3 from, Vector3 to, Ease ease, float duration, Action<Transform, Vector3> set,
      bool relative = false
    ) => a(TweenOps.tween(TweenOps.vector3, from, to, relative, ease, duration), t, (v, tr, rel) => set(tr, v));

    public static Tweener<Vector3, Transform> tweenScale(
      Transform transform, Vector3 from, Vector3 to, Ease ease, float duration = 1
    ) => vector3(transform, from, to, ease, duration, (t, v) => t.localScale = v);

    /// <summary>From the scale the transform has now to the given one.</summary>
    public static Tweener<Vector3, Transform> tweenScaleRelative(
      Transform transform, Vector3 to, Ease ease, float duration = 1
    ) => tweenScale(transform, transform.localScale, to, ease, duration);

    /// <summary>From the given scale to the one the transform has now.</summary>
    public static Tweener<Vector3, Transform> tweenScaleFrom(
      Transform transform, Vector3 from, Ease ease, float duration = 1
    ) => tweenScale(transform, from, transform.localScale, ease, duration);

    /// <summary>From the scale the transform has now to that scale times the multiplier.</summary>
    public static Tweener<Vector3, Transform> tweenScaleMultiply(
      Transform transform, float multiplier, Ease ease, float duration = 1
    ) => tweenScale(transform, transform.localScale, transform.localScale * multiplier, ease, duration);

    public static Tweener<Vector3, Transform> tweenPosition(
      Transform transform, Vector3 from, Vector3 to, Ease ease, float duration = 1, bool relative = false
    ) => vector3(
      transform, from, to, ease, duration,
      relative ? (Action<Transform, Vector3>) ((t, v) => t.position += v) : (t, v) => t.position = v,
      relative
    );

    /// <summary>From the position the transform has now to the given one.</summary>
    public static Tweener<Vector3, Transform> tweenPosition(
      Transform transform, Vector3 to, Ease ease, float duration = 1
    ) => tweenPosition(transform, transform.position, to, ease, duration);

    public static Tweener<Vector3, Transform> tweenLocalPosition(
      Transform transform, Vector3 from, Vector3 to, Ease ease, float duration = 1
    ) => vector3(transform, from, to, ease, duration, (t, v) => t.localPosition = v);

    /// <summary>From the given local position to the one the transform has now.</summary>
    public static Tweener<Vector3, Transform> tweenLocalPositionFrom(
      Transform transform, Vector3 from, Ease ease, float duration = 1
    ) => tweenLocalPosition(transform, from, transform.localPosition, ease, duration);

    /// <summary>Euler angles, interpolated component by component (so 0 to 360 is a full turn).</summary>
    public static Tweener<Vector3, Transform> tweenLocalRotation(
      Transform transform, Vector3 fromEuler, Vector3 toEuler, Ease ease, float duration = 1
    ) => vector3(transform, fromEuler, toEuler, ease, duration, (t, v) => t.localEulerAngles = v);

    /// <summary>From the anchored position the rect has now to that position plus delta.</summary>
    public static Tweener<Vector2, RectTransform> tweenAnchoredPositionRelative(
      RectTransform transform, Vector2 delta, Ease ease, float duration = 1
    ) => a(
      TweenOps.tween(TweenOps.vector2, delta * 0, delta, true, ease, duration), transform,
      (v, t, relative) => t.anchoredPosition += v
    );

    public static Tweener<Color, Graphic> tweenColor(
      Graphic graphic, Color from, Color to, Ease ease, float duration = 1
    ) => a(TweenOps.tween(TweenOps.color, from, to, false, ease, duration), graphic, (v, g, _) => g.color = v);

    public static Tweener<float, Graphic> tweenColorAlpha(
      Graphic graphic, float from, float to, Ease ease, float duration = 1
    ) => a(TweenOps.tween(TweenOps.float_, from, to, false, ease, duration), graphic, (v, g, _) => {
      var c = g.color;
      c.a = v;
      g.color = c;
    });

    public static Tweener<float, Unit> tweenFloat(
      float from, float to, Ease ease, float duration, Action<float> setValue
    ) => a(TweenOps.tween(TweenOps.float_, from, to, false, ease, duration), F.unit, (v, _, __) => setValue(v));

    /// <summary>Moves the transform along the path, from one fraction of it (0..1) to another.</summary>
    public static Tweener<float, Transform> tweenTransformByPath(
      Transform transform, float from, float to, Vector3Path path, Ease ease, float duration = 1
    ) => a(
      TweenOps.tween(TweenOps.float_, from, to, false, ease, duration), transform,
      (percentage, t, _) => t.position = path.evaluate(percentage)
    );
  }

  /// <summary>
  /// The tweens that files call on the object they tween. Tweener's own are plain functions, as
  /// files call them by their plain name too (`using static Tweener` brings in no extension method).
  /// </summary>
  public static class TweenerExts {
    public static Tweener<Vector3, Transform> tweenScale(
      this Transform transform, Vector3 from, Vector3 to, Ease ease, float duration = 1
    ) => Tweener.tweenScale(transform, from, to, ease, duration);

    public static Tweener<Vector3, Transform> tweenPosition(
      this Transform transform, Vector3 to, Ease ease, float duration = 1
    ) => Tweener.tweenPosition(transform, to, ease, duration);

    public static Tweener<Vector3, Transform> tweenLocalRotation(
      this Transform transform, Vector3 fromEuler, Vector3 toEuler, Ease ease, float duration = 1
    ) => Tweener.tweenLocalRotation(transform, fromEuler, toEuler, ease, duration);

    public static Tweener<float, Graphic> tweenColorAlpha(
      this Graphic graphic, float from, float to, Ease ease, float duration = 1
    ) => Tweener.tweenColorAlpha(graphic, from, to, ease, duration);
  }
}
