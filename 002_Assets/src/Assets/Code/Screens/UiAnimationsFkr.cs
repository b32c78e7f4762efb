using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Tween.fun_tween;
using UnityEngine;

namespace Assets.Code.Screens {
  /// <summary>Animations that the game's UI shares.</summary>
  public static class UiAnimationsFkr {
    const float SWING_SECONDS = 0.08f;

    /// <summary>
    /// Wiggles the object (turning it by the angle, in degrees, to one side and the other) and
    /// then leaves it still for the interval, in seconds; looped as asked. It does not play until
    /// it is told to.
    /// </summary>
    public static TweenManager createShakeAnimation(
      Transform transform, float interval, TweenManager.Loop loopMode, float angle = 10
    ) {
      var still = transform.localEulerAngles;
      var left = still.addZ(angle);
      var right = still.addZ(-angle);
      return TweenTimeline.Builder.create()
        .append(transform.tweenLocalRotation(still, left, Eases.linear, SWING_SECONDS))
        .append(transform.tweenLocalRotation(left, right, Eases.linear, SWING_SECONDS * 2))
        .append(transform.tweenLocalRotation(right, left, Eases.linear, SWING_SECONDS * 2))
        .append(transform.tweenLocalRotation(left, still, Eases.linear, SWING_SECONDS))
        .appendWithDelay(Duration.fromSeconds(interval), transform.tweenLocalRotation(still, still, Eases.linear, 0))
        .build()
        .managed(loopMode);
    }
  }
}
