// Stand-in for DOTween (DG.Tweening): the shortcut tweens on engine objects that its callers make.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
  public static class ShortcutExtensions {
    public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
      Values.tween(() => target.position, v => target.position = v, endValue, duration, Values.vector3, target);

    public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
      Values.tween(() => target.localPosition, v => target.localPosition = v, endValue, duration, Values.vector3, target);

    public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) =>
      Values.tween(() => target.localPosition, v => target.localPosition = v, new Vector3(endValue, 0, 0), duration, Values.axis(0), target);

    public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
      Values.tween(() => target.localPosition, v => target.localPosition = v, new Vector3(0, endValue, 0), duration, Values.axis(1), target);

    public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
      Values.tween(() => target.localScale, v => target.localScale = v, endValue, duration, Values.vector3, target);

    public static Tweener DOScale(this Transform target, float endValue, float duration) =>
      target.DOScale(new Vector3(endValue, endValue, endValue), duration);

    public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration) =>
      Values.tween(() => target.rotation, v => target.rotation = v, endValue, duration, Values.quaternion, target);

    // Euler angles, turned through the shortest way.
    public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration) =>
      Values.tween(() => target.localRotation, v => target.localRotation = v, Quaternion.Euler(endValue), duration, Values.quaternion, target);

    // Shakes the local rotation by up to strength degrees, vibrato times a second, dying down to
    // where it was; randomness (0 to 180) spreads the directions.
    public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90, int vibrato = 10, float randomness = 90) {
      // Seeded with the object's instance ID, so one object shakes the same way each time, unlike
      // DOTween, which draws fresh random values.
      var rng = new System.Random(target.GetInstanceID());
      var shakes = Math.Max(1, (int) (vibrato * duration));
      var offsets = new Vector3[shakes + 1];
      var angle = (float) (rng.NextDouble() * 360);
      for (var i = 0; i < shakes; i++) {
        // The fade is always on here; DOTween's fadeOut argument, absent from this stub, can turn
        // it off.
        var fade = strength * (shakes - i) / shakes;
        angle += (float) ((rng.NextDouble() * 2 - 1) * randomness) + 180;
        var rad = angle * Math.PI / 180;
        offsets[i] = new Vector3((float) Math.Cos(rad), (float) Math.Sin(rad), (float) (rng.NextDouble() * 2 - 1)) * fade;
      }
      offsets[shakes] = Vector3.zero;
      var t = new TweenerCore<Vector3, Vector3, VectorOptions> {
        getter = () => target.localEulerAngles, setter = v => target.localEulerAngles = v,
        endValue = Vector3.zero, duration = duration, target = target,
        read = v => v, add = (a, b) => a + b,
        evaluate = (tw, e) => {
          var f = Math.Max(0, Math.Min(1, e)) * shakes;
          var i = Math.Min((int) f, shakes - 1);
          return tw.startValue + Vector3.LerpUnclamped(offsets[i], offsets[i + 1], f - i);
        }
      };
      t.easeType = Ease.Linear;
      TweenManager.add(t);
      return t;
    }

    /// <summary>
    /// pathMode is ignored in this stub; in DOTween it sets how the target is turned when oriented
    /// along the path.
    /// </summary>
    public static TweenerCore<Vector3, Path, PathOptions> DOLocalPath(
      this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
      PathMode pathMode = PathMode.Full3D, int resolution = 10
    ) {
      var t = new TweenerCore<Vector3, Path, PathOptions> {
        getter = () => target.localPosition, setter = v => target.localPosition = v,
        endValue = new Path(pathType, path, resolution), duration = duration, target = target,
        read = v => null, add = (a, b) => b,
        prepare = tw => tw.endValue.prepare(tw.getter(), tw.plugOptions.isClosedPath),
        evaluate = (tw, e) => tw.endValue.at(e)
      };
      TweenManager.add(t);
      return t;
    }

    public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) =>
      Values.tween(() => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, Values.vector2, target);

    public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration) {
      var t = Values.tween(() => target.anchoredPosition, v => target.anchoredPosition = v, new Vector2(0, endValue), duration, Values.vector2, target);
      t.evaluate = (tw, e) => new Vector2(tw.getter().x, tw.startValue.y + (tw.endValue.y - tw.startValue.y) * e);
      return t;
    }

    public static Tweener DOColor(this Graphic target, Color endValue, float duration) =>
      Values.tween(() => target.color, v => target.color = v, endValue, duration, Values.color, target);

    public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
      fade(() => target.color, v => target.color = v, endValue, duration, target);

    public static Tweener DOFade(this Material target, float endValue, float duration) =>
      fade(() => target.color, v => target.color = v, endValue, duration, target);

    static Tweener fade(
      DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration, object target
    ) {
      var t = Values.tween(getter, setter, new Color(0, 0, 0, endValue), duration, Values.color, target);
      t.plugOptions.alphaOnly = true;
      return t;
    }
  }
}
