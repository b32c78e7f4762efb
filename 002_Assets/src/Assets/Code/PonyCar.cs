/*
 * Drives a pony rider's Spine animation and keeps its body within a tilt range, on top of the
 * inherited car update. The update picks the jump, run or idle animation, pushes the body back
 * with torque when it leans too far, then passes the base class a drive mode built only from
 * whether it was AccelerateForward. Init applies the saved pony skin before the base car
 * initialises.
 */
using Assets.Code.Cars;
using Assets.Code.Pony;
using Assets.Code.Screens;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code {
    [AdvancedInspector.AdvancedInspector]
    class PonyCar : Car {
        [Header("Pony stuff")]
        [SerializeField] private global::Spine.Unity.SkeletonAnimation ponyAnimation;
        [SerializeField] private float velocityAnimationScale = 1f;
        [SerializeField] private float idleanimationMaxSpeed = 1f;
        [global::Spine.Unity.SpineAnimation] public string runAnimation;
        [global::Spine.Unity.SpineAnimation] public string idleAnimation;
        [global::Spine.Unity.SpineAnimation] public string jumpAnimation;

        [SerializeField] private float minRotation = -45f;
        [SerializeField] private float maxrotation = 45f;
        [SerializeField] private float rotateBackForce = 50f;


        protected override void updatePhysicsInner(BaseCar.DriveMode driveMode, float tilt, bool wheelsInAir) {
            var velocity = calcForwardVelocity();

            if (wheelsInAir) {
                ponyAnimation.timeScale = 1;
                ponyAnimation.AnimationName = jumpAnimation;
            } else if (Mathf.Abs(velocity) > idleanimationMaxSpeed || driveMode == BaseCar.DriveMode.DecelerateReverse) {
                // Playback speed follows the signed forward velocity, e.g. velocity 4 with scale
                // 0.5 gives timeScale 2. DecelerateReverse selects run even below
                // idleanimationMaxSpeed.
                ponyAnimation.timeScale = velocity * velocityAnimationScale;
                ponyAnimation.AnimationName = runAnimation;
            } else {
                ponyAnimation.timeScale = 1;
                ponyAnimation.AnimationName = idleAnimation;
            }

            var bodyAngle = body.transform.localEulerAngles.z;

            // The z angle comes as 0 to 360, so 350 becomes -10 and can be compared against the
            // -45 to 45 default limits.
            if (bodyAngle > 180) {
                bodyAngle -= 360;
            }

            if (bodyAngle < minRotation || bodyAngle > maxrotation) {
                // Over maxrotation the torque is negative and under minRotation it is positive,
                // turning the body back toward the range.
                var forceToApply = -rotateBackForce;

                if (bodyAngle < minRotation) {
                    forceToApply = -forceToApply;
                }

                body.AddTorque(forceToApply);
            }
            
            base.updatePhysicsInner(BaseCar.driveMode(driveMode == BaseCar.DriveMode.AccelerateForward, false), tilt, wheelsInAir);
        }

        public override void init(bool realPlayer, com.beltelor.TLPLib.Functional.Option<BaseCar.CarInitData> carInitData)
        {
            var ponySkin = PonyCustomizeScreen.ponySkin;
            // Stored preferences are read before applying, so the rig shows the saved skin before
            // base.init runs.
            ponySkin.readPrefs();
            ponySkin.apply(ponyAnimation);

            base.init(realPlayer, carInitData);
        }
    }
}
