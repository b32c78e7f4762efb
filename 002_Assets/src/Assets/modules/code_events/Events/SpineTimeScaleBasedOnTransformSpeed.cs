/*
 * Each frame, estimates how fast the transform is moving and sets the skeleton animation's time
 * scale to that speed times the multiplier, clamped to the configured range.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using JetBrains.Annotations;
using Spine.Unity;
using UnityEngine;

namespace Assets.modules.code_events.Events {
  public class SpineTimeScaleBasedOnTransformSpeed: MonoBehaviour, IMB_Update {
    [SerializeField]
    FRange timeScaleExtremums = new FRange(0.5f, 2f);

    [SerializeField]
    float timeScaleMultiplier = 1;

    [SerializeField, NotNull]
    SkeletonAnimation skeletonAnimation;

    /// <summary>
    /// Stays None until the first Update runs, so the first frame only records a position and
    /// changes no time scale.
    /// </summary>
    Option<Vector3> previousPosition = Option<Vector3>.None;

    public void Update() {
      var mCurPosition = transform.position;
      // Frames with near-zero delta time are skipped to avoid dividing by zero. For example,
      // moving 0.1 units in 0.02 s gives speed 5; times multiplier 1 it clamps to 2.
      if (!Mathf.Approximately(0, Time.deltaTime) && previousPosition.valueOut(out var mPrevPosition)) {
        var mMovementSpeed = (mCurPosition - mPrevPosition).magnitude / Time.deltaTime;
        skeletonAnimation.setTimeScale(
          Mathf.Clamp(
            mMovementSpeed * timeScaleMultiplier,
            timeScaleExtremums.from,
            timeScaleExtremums.to
          )
        );
      }
      previousPosition = mCurPosition.some();
    }
  }
}
