/*
 * Builds one parallel timeline that tweens three serialized transforms' local positions from
 * points left of them, with a shared ease and duration.
 */
using UnityEngine;
using com.beltelor.TLPLib.Tween.fun_tween;
using JetBrains.Annotations;

namespace Assets.Code.Screens.CarCustomization {
    public class CarCustomizationGarageBinding : MonoBehaviour {
        [SerializeField, NotNull] Transform _chains;
        [SerializeField, NotNull] Transform _chains2;
        [SerializeField, NotNull] Transform _hook;

        /// <summary>
        /// Start points are shifted along negative x, e.g. 220 units for _chains; _chains2's start
        /// is also computed from _chains.localPosition, so moving _chains changes both.
        /// </summary>
        public TweenTimelineElement createIntroAnimation(Ease ease, float duration)
        => TweenTimeline.parallel(
            Tweener.tweenLocalPositionFrom(_chains, _chains.localPosition + Vector3.left * 220, ease, duration),
            Tweener.tweenLocalPositionFrom(_chains2, _chains.localPosition + Vector3.left * 60, ease, duration),
            Tweener.tweenLocalPositionFrom(_hook, _hook.localPosition + Vector3.left * 95, ease, duration)
        ).build();
    }
}
