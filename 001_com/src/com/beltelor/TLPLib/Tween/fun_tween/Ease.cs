/*
 * Easing curves as functions from linear progress to eased progress. An Ease wraps one function,
 * and Eases holds shared instances of the usual curves. Most of them map 0 to 0 and 1 to 1, so a
 * tween starts and ends on its own values.
 */
using System;
using UnityEngine;

namespace com.beltelor.TLPLib.Tween.fun_tween {
  /// <summary>Maps linear progress (0..1) to eased progress.</summary>
  public class Ease {
    readonly Func<float, float> f;
    public Ease(Func<float, float> f) { this.f = f; }
    /// <summary>
    /// Nothing is clamped here, so a t outside 0..1 goes straight into the curve.
    /// </summary>
    public float evaluate(float t) => f(t);
  }

  /// <summary>The usual easing curves (in, out and in-out of each kind).</summary>
  public static class Eases {
    const float PI = Mathf.PI;

    /// <summary>
    /// The expo and elastic curves test for exactly 0 and 1 because the power of 2 never reaches 0
    /// there; without the test, expoIn(0) would give 2^-10 rather than 0.
    /// </summary>
    public static readonly Ease
      linear = new Ease(t => t),
      quadIn = new Ease(t => t * t),
      quadOut = new Ease(t => -t * (t - 2)),
      quadInOut = new Ease(t => t < .5f ? 2 * t * t : -2 * t * t + 4 * t - 1),
      cubicIn = new Ease(t => t * t * t),
      cubicOut = new Ease(t => { var f = t - 1; return f * f * f + 1; }),
      quartIn = new Ease(t => t * t * t * t),
      quartOut = new Ease(t => { var f = t - 1; return 1 - f * f * f * f; }),
      sineIn = new Ease(t => 1 - Mathf.Cos(t * PI / 2)),
      sineOut = new Ease(t => Mathf.Sin(t * PI / 2)),
      sineInOut = new Ease(t => -(Mathf.Cos(PI * t) - 1) / 2),
      circularIn = new Ease(t => 1 - Mathf.Sqrt(1 - t * t)),
      circularOut = new Ease(t => Mathf.Sqrt((2 - t) * t)),
      expoIn = new Ease(t => t == 0 ? 0 : Mathf.Pow(2, 10 * (t - 1))),
      expoOut = new Ease(t => t == 1 ? 1 : 1 - Mathf.Pow(2, -10 * t)),
      expoInOut = new Ease(t =>
        t == 0 || t == 1 ? t
        : t < .5f ? Mathf.Pow(2, 20 * t - 10) / 2
        : (2 - Mathf.Pow(2, -20 * t + 10)) / 2
      ),
      backIn = new Ease(t => t * t * t - t * Mathf.Sin(t * PI)),
      backOut = new Ease(t => { var f = 1 - t; return 1 - (f * f * f - f * Mathf.Sin(f * PI)); }),
      elasticOut = new Ease(t =>
        t == 0 || t == 1 ? t : Mathf.Pow(2, -10 * t) * Mathf.Sin((t * 10 - .75f) * (2 * PI / 3)) + 1
      ),
      bounceOut = new Ease(bounceOutF),
      bounceIn = new Ease(t => 1 - bounceOutF(1 - t));

    /// <summary>
    /// Four parabola pieces, each a scaled t squared plus a constant. bounceIn reuses this function
    /// mirrored, as 1 - bounceOutF(1 - t).
    /// </summary>
    static float bounceOutF(float t) {
      const float n = 7.5625f, d = 2.75f;
      if (t < 1 / d) return n * t * t;
      if (t < 2 / d) { t -= 1.5f / d; return n * t * t + .75f; }
      if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + .9375f; }
      // Trace at t = 1: t becomes 1 - 2.625/2.75 = 1/22, and 7.5625 / 484 + .984375 = .015625 +
      // .984375 = 1.
      t -= 2.625f / d;
      return n * t * t + .984375f;
    }
  }
}
