// Stand-in for DOTween (DG.Tweening): the enums its callers name, and the easing equations.
using System;

namespace DG.Tweening {
  // Every standard ease: fields of this type are set in the inspector and may hold any of them.
  public enum Ease {
    /// <summary>
    /// DOTween's enum goes on after InOutBounce with Flash, InFlash, OutFlash, InOutFlash and
    /// internal values, which this stub leaves out.
    /// </summary>
    Unset, Linear,
    InSine, OutSine, InOutSine,
    InQuad, OutQuad, InOutQuad,
    InCubic, OutCubic, InOutCubic,
    InQuart, OutQuart, InOutQuart,
    InQuint, OutQuint, InOutQuint,
    InExpo, OutExpo, InOutExpo,
    InCirc, OutCirc, InOutCirc,
    InElastic, OutElastic, InOutElastic,
    InBack, OutBack, InOutBack,
    InBounce, OutBounce, InOutBounce
  }

  /// <summary>
  /// LoopType lacks DOTween's Incremental, UpdateType its Manual and PathType its CubicBezier in
  /// this stub.
  /// </summary>
  public enum LoopType { Restart, Yoyo }
  public enum UpdateType { Normal, Late, Fixed }
  public enum PathType { Linear, CatmullRom }
  public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }

  public delegate void TweenCallback();

  static class Easing {
    /// <summary>
    /// The overshoot here, and the elastic period below, are fixed; DOTween lets SetEase take other
    /// values for them.
    /// </summary>
    const float overshoot = 1.70158f;
    const float PI = (float) Math.PI;

    // t runs from 0 to 1; the result is the eased fraction.
    public static float evaluate(Ease ease, float t) {
      switch (ease) {
        case Ease.Linear: return t;
        case Ease.InSine: return 1 - (float) Math.Cos(t * PI / 2);
        case Ease.OutSine: return (float) Math.Sin(t * PI / 2);
        case Ease.InOutSine: return -0.5f * ((float) Math.Cos(PI * t) - 1);
        case Ease.InQuad: return t * t;
        case Ease.OutQuad: return -t * (t - 2);
        case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : -2 * t * t + 4 * t - 1;
        case Ease.InCubic: return t * t * t;
        case Ease.OutCubic: { var u = t - 1; return u * u * u + 1; }
        case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 + 4 * (t - 1) * (t - 1) * (t - 1);
        case Ease.InQuart: return t * t * t * t;
        case Ease.OutQuart: { var u = t - 1; return 1 - u * u * u * u; }
        case Ease.InOutQuart: { if (t < 0.5f) return 8 * t * t * t * t; var u = t - 1; return 1 - 8 * u * u * u * u; }
        case Ease.InQuint: return t * t * t * t * t;
        case Ease.OutQuint: { var u = t - 1; return u * u * u * u * u + 1; }
        case Ease.InOutQuint: { if (t < 0.5f) return 16 * t * t * t * t * t; var u = t - 1; return 1 + 16 * u * u * u * u * u; }
        case Ease.InExpo: return t == 0 ? 0 : (float) Math.Pow(2, 10 * (t - 1));
        case Ease.OutExpo: return t == 1 ? 1 : 1 - (float) Math.Pow(2, -10 * t);
        case Ease.InOutExpo:
          if (t == 0 || t == 1) return t;
          return t < 0.5f ? 0.5f * (float) Math.Pow(2, 20 * t - 10) : 1 - 0.5f * (float) Math.Pow(2, -20 * t + 10);
        case Ease.InCirc: return 1 - (float) Math.Sqrt(1 - t * t);
        case Ease.OutCirc: { var u = t - 1; return (float) Math.Sqrt(1 - u * u); }
        case Ease.InOutCirc:
          return t < 0.5f
            ? 0.5f * (1 - (float) Math.Sqrt(1 - 4 * t * t))
            : 0.5f * ((float) Math.Sqrt(1 - (2 * t - 2) * (2 * t - 2)) + 1);
        case Ease.InElastic:
          if (t == 0 || t == 1) return t;
          return -(float) (Math.Pow(2, 10 * (t - 1)) * Math.Sin((t - 1.075f) * 2 * PI / 0.3f));
        case Ease.OutElastic:
          if (t == 0 || t == 1) return t;
          return (float) (Math.Pow(2, -10 * t) * Math.Sin((t - 0.075f) * 2 * PI / 0.3f)) + 1;
        case Ease.InOutElastic:
          return t < 0.5f
            ? 0.5f * evaluate(Ease.InElastic, 2 * t)
            : 0.5f + 0.5f * evaluate(Ease.OutElastic, 2 * t - 1);
        case Ease.InBack: return t * t * ((overshoot + 1) * t - overshoot);
        case Ease.OutBack: { var u = t - 1; return u * u * ((overshoot + 1) * u + overshoot) + 1; }
        case Ease.InOutBack: {
          const float s = overshoot * 1.525f;
          if (t < 0.5f) { var u = 2 * t; return 0.5f * u * u * ((s + 1) * u - s); }
          var v = 2 * t - 2;
          return 0.5f * (v * v * ((s + 1) * v + s) + 2);
        }
        case Ease.InBounce: return 1 - evaluate(Ease.OutBounce, 1 - t);
        case Ease.OutBounce:
          if (t < 1 / 2.75f) return 7.5625f * t * t;
          if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
          if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
          t -= 2.625f / 2.75f;
          return 7.5625f * t * t + 0.984375f;
        case Ease.InOutBounce:
          return t < 0.5f
            ? 0.5f * evaluate(Ease.InBounce, 2 * t)
            : 0.5f * evaluate(Ease.OutBounce, 2 * t - 1) + 0.5f;
        // Unset takes DOTween's default ease.
        default: return evaluate(Ease.OutQuad, t);
      }
    }
  }
}
