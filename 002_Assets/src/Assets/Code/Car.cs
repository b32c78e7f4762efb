/*
 * Drives a 2D physics car each physics step: it turns the current drive mode and tilt input into
 * motor speeds and torque limits on the car's wheel and hinge joints, adds direct forces and
 * torque to the body, and tracks whether the car is stuck or flipped over. init collects the
 * motorized joints and subscribes to collision streams, and those streams feed the timestamps and
 * counters that updatePhysicsInner reads later. In each step, speed caps and multipliers are
 * computed first, then applied to every joint, then body forces are added, then stuck or flip
 * handling, mud particles and tilt run. The nested value types hold per-direction acceleration
 * curves and car property bundles, and they compare by value.
 */
using System;
using System.Linq;
using Assets.Code.Cars;
using Assets.Code.Utils;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.unity_serialization;
using UnityEngine;
using UnityEngine.Serialization;
using Vector2 = UnityEngine.Vector2;

namespace Assets.Code {
    [AdvancedInspector.AdvancedInspector(true)]
    public class Car : BaseCarWithWheels {
        /// <summary>
        /// Read through .value as a factor on calculatedMaxSpeed and on wheel force; for example,
        /// 0.5 with a maximum speed of 20 caps partial-speed driving at 10.
        /// </summary>
        [SerializeField, AdvancedInspector.Help(AdvancedInspector.HelpType.Info, "If percent is set to 0.5, then on " +
                                                                                    "DriveMode.AccelerateForwardWithPartialSpeed car will only reach half of it's max speed")]
        Percentage _partialSpeedPercent = new Percentage(0.5f);

        /// <summary>
        /// Always empty for this car type.
        /// </summary>
        public override Option<ICarUsingLevelNumber> asCarUsingLevelNumber { get; }
            = Option<ICarUsingLevelNumber>.None;

        /// <summary>
        /// Base motor speed, before boost and slowdown multipliers. The sign is flipped for reverse
        /// and again per joint type.
        /// </summary>
        public float wheelSpeed = 1500;
        public float forceRight = 100;
        /// <summary>
        /// Torque added while driving, but only when it opposes the current spin.
        /// </summary>
        public float rotationForce;
        /// <summary>
        /// Added in the body's local space while driving; the zero vector skips the call.
        /// </summary>
        public Vector2 relativeForce = Vector2.zero;

        [SerializeField] bool smoothMaxSpeed;

        [AdvancedInspector.Inspect("smoothMaxSpeedOn"), SerializeField]
        float smoothMaxSpeedWindow = 5;

        /// <summary>
        /// How long the car must be flipped, with no wheel contact and no movement, before
        /// whenFlippedOver is acted on.
        /// </summary>
        [SerializeField] float cantMoveDelaySeconds = 4;
        /// <summary>
        /// Body speed at or above this counts as moving and refreshes lastMoveTime.
        /// </summary>
        [SerializeField] float movingVelocityThreshold = 3;
        /// <summary>
        /// Reset to 0 by any rigidbody collision of a real player's car and incremented every step.
        /// Above 10, the car counts as moving even when it is slow.
        /// </summary>
        int framesSinceRBCollision;

        /// <summary>
        /// Fixed time of the left wheel's last collision enter or stay. It is only written when
        /// lowerSpeedWhenFrontWheelNotTouching was on at init.
        /// </summary>
        float lastWheelLeftCollision;

        /// <summary>
        /// Last time the car counted as moving; together with lastWheelCollision it starts the
        /// stuck timer.
        /// </summary>
        float lastMoveTime;

        // Mud
        bool doMud;
        /// <summary>
        /// Particles on a child object, found only for motorcycles using legacy wheel particles;
        /// null otherwise.
        /// </summary>
        ParticleSystem mudParticles;

        [SerializeField, AdvancedInspector.Inspect("isMotorcycleOn")]
        bool useLegacyWheelParticles = true;

        [SerializeField] bool smoothSpeedup;

        [AdvancedInspector.Inspect("smoothSpeedupOn"), SerializeField]
        float smoothSpeedupThreshold;

        [AdvancedInspector.Inspect("smoothSpeedupOn"), SerializeField]
        float smoothSpeedupRatio = 0.1f;

        [SerializeField] bool disableMotorOnHighSpeed;

        // Lower speed when red or blue wheel is not touching the ground
        [SerializeField] bool lowerSpeedWhenFrontWheelNotTouching;

        /// <summary>
        /// Seconds without left-wheel contact before the slowdown can apply.
        /// </summary>
        [AdvancedInspector.Inspect("lowerSpeedOn")] [SerializeField]
        float lowerSpeedDelay = 0.1f;

        /// <summary>
        /// Angular velocity must also exceed this before the slowdown applies.
        /// </summary>
        [AdvancedInspector.Inspect("lowerSpeedOn")] [SerializeField]
        float lowerSpeedAngularVelocityThreshold = 20f;

        /// <summary>
        /// Multiplier on wheel speed while the slowdown applies.
        /// </summary>
        [AdvancedInspector.Inspect("lowerSpeedOn")] [SerializeField]
        float lowerSpeedRatio = 0.5f;

        /// <summary>
        /// Chooses what happens once the car has been flipped and stuck longer than
        /// cantMoveDelaySeconds.
        /// </summary>
        [SerializeField] WhenFlippedOver whenFlippedOver;

        /// <summary>
        /// The next three properties name the conditions that the inspector attributes use to show
        /// dependent fields.
        /// </summary>
        bool smoothMaxSpeedOn => smoothMaxSpeed;
        bool smoothSpeedupOn => smoothSpeedup;
        bool lowerSpeedOn => lowerSpeedWhenFrontWheelNotTouching;

        [HeaderAttribute("Stop when button is released"), SerializeField]
        bool brakeWhenReleased;
        /// <summary>
        /// Torque limit given to the motors while braking. Their target speed is then 0, so the
        /// motors hold the wheels still.
        /// </summary>
        [SerializeField, AdvancedInspector.Inspect("brakeWhenReleasedOn")]protected float brakeWheelForce = 50;
        /// <summary>
        /// When set, replaces wheelForce for the step before the partial-speed or brake
        /// adjustments.
        /// </summary>
        Option<float> wheelForceOverride = F.none<float>();
        bool brakeWhenReleasedOn => brakeWhenReleased;

        /// <summary>
        /// Filled by init; updatePhysicsInner iterates them, so init must run first.
        /// </summary>
        WheelJoint2D[] wheelJoints;
        HingeJoint2D[] hingeJoints;
        SliderJoint2D[] sliders;
        /// <summary>
        /// The last motorized wheel hinge whose name contains "left". Mud and front-wheel slowdown
        /// depend on it.
        /// </summary>
        HingeJoint2D leftWheelJoint;

        // tilt
        [SerializeField]
        UnityOptionTiltInertia tiltInertia;

        /// <summary>
        /// Concrete non-generic subclass so the optional tilt inertia can be serialized.
        /// </summary>
        [System.Serializable] class UnityOptionTiltInertia : UnityOption<TiltInertia> {}

        /// <summary>
        /// With no value set, tilt input is applied directly. Otherwise each step moves toward it
        /// by 1/inertia, as an absolute step or as a lerp fraction.
        /// </summary>
        [System.Serializable] struct TiltInertia {
            public enum Mode : byte { MoveTowards, Lerp }
            /// <summary>
            /// FormerlySerializedAs keeps data saved under the old field names loading into the
            /// renamed fields.
            /// </summary>
            [SerializeField, FormerlySerializedAs("mode")] Mode _mode;
            [SerializeField, FormerlySerializedAs("inertia")] float _inertia;
            public Mode mode => _mode;
            public float inertia => _inertia;
        }

        [System.Serializable]
        public class UnityOptionCarAccelerations : UnityOption<CarAccelerations> {
            public UnityOptionCarAccelerations() {}
            public UnityOptionCarAccelerations(Option<CarAccelerations> value) : base(value) {}
        }

        /// <summary>
        /// Wheel torque curve for one direction: force starts at startingWheelForce at joint speed
        /// 0 and reaches cappedWheelForce at wheelSpeedThreshold, see getWheelForce.
        /// </summary>
        [System.Serializable]
        public struct CarAcceleration : IEquatable<CarAcceleration> {
            [SerializeField, FormerlySerializedAs("startingWheelForce")]
            float _startingWheelForce;

            [SerializeField, FormerlySerializedAs("cappedWheelForce")]
            float _cappedWheelForce;

            [SerializeField, FormerlySerializedAs("wheelSpeedThreshold")]
            float _wheelSpeedThreshold;

            public CarAcceleration(float _startingWheelForce, float _cappedWheelForce, float _wheelSpeedThreshold) {
                this._startingWheelForce = _startingWheelForce;
                this._cappedWheelForce = _cappedWheelForce;
                this._wheelSpeedThreshold = _wheelSpeedThreshold;
            }

            public override string ToString() =>
                $"CarAcceleration(_startingWheelForce: {_startingWheelForce}, " +
                $"_cappedWheelForce: {_cappedWheelForce}, " +
                $"_wheelSpeedThreshold: {_wheelSpeedThreshold})";

            /// <summary>
            /// Combines the fields with the multiply-by-397 and XOR pattern; unchecked lets the
            /// product wrap instead of throwing.
            /// </summary>
            public override int GetHashCode() {
                unchecked {
                    var hashCode = _startingWheelForce.GetHashCode();
                    hashCode = (hashCode * 397) ^ _cappedWheelForce.GetHashCode();
                    hashCode = (hashCode * 397) ^ _wheelSpeedThreshold.GetHashCode();
                    return hashCode;
                }
            }

            /// <summary>
            /// Field-by-field float Equals, under which NaN equals NaN, unlike ==.
            /// </summary>
            public bool Equals(CarAcceleration other) =>
                _startingWheelForce.Equals(other._startingWheelForce)
                && _cappedWheelForce.Equals(other._cappedWheelForce)
                && _wheelSpeedThreshold.Equals(other._wheelSpeedThreshold);

            public override bool Equals(object obj) {
                if (obj == null) return false;
                return obj is CarAcceleration && Equals((CarAcceleration) obj);
            }

            public static bool operator ==(CarAcceleration left, CarAcceleration right) => left.Equals(right);
            public static bool operator !=(CarAcceleration left, CarAcceleration right) => !left.Equals(right);

            public float startingWheelForce => _startingWheelForce;
            public float cappedWheelForce => _cappedWheelForce;
            public float wheelSpeedThreshold => _wheelSpeedThreshold;
        }

        /// <summary>
        /// Pairs the forward and backward curves; getWheelForce picks one by drive mode.
        /// </summary>
        [System.Serializable]
        public struct CarAccelerations : IEquatable<CarAccelerations> {
            [SerializeField, FormerlySerializedAs("forwards")]
            CarAcceleration _forwards;

            [SerializeField, FormerlySerializedAs("backwards")]
            CarAcceleration _backwards;

            public CarAccelerations(CarAcceleration _forwards, CarAcceleration _backwards) {
                this._forwards = _forwards;
                this._backwards = _backwards;
            }

            public override string ToString() =>
                $"CarAccelerations(_forwards: {_forwards}, _backwards: {_backwards})";

            public override int GetHashCode() {
                unchecked {
                    var hashCode = _forwards.GetHashCode();
                    hashCode = (hashCode * 397) ^ _backwards.GetHashCode();
                    return hashCode;
                }
            }

            public bool Equals(CarAccelerations other) =>
                _forwards.Equals(other._forwards) && _backwards.Equals(other._backwards);

            public override bool Equals(object obj) {
                if (obj == null) return false;
                return obj is CarAccelerations && Equals((CarAccelerations) obj);
            }

            public static bool operator ==(CarAccelerations left, CarAccelerations right) => left.Equals(right);
            public static bool operator !=(CarAccelerations left, CarAccelerations right) => !left.Equals(right);

            public CarAcceleration forwards => _forwards;
            public CarAcceleration backwards => _backwards;
        }

        /// <summary>
        /// With no value set, getWheelForce returns the plain wheel force unchanged.
        /// </summary>
        [UnityEngine.SerializeField]
        UnityOptionCarAccelerations accelerationSettings;

        /// <summary>
        /// Smoothed tilt passed to handleTilt. It keeps its value between steps so inertia can
        /// build up.
        /// </summary>
        [AdvancedInspector.Inspect, AdvancedInspector.ReadOnly]
        float currentTiltWithInertia;
        /// <summary>
        /// Set when a flipped car should get back on its wheels; it forces full tilt until the
        /// wheels touch down.
        /// </summary>
        bool autoTilting;

        /// <summary>
        /// Runs once per physics step with the player's input. driveMode is reassigned locally when
        /// a speed cap is hit, so later steps see the capped mode while sounds get the original.
        /// </summary>
        protected override void updatePhysicsInner(
            DriveMode driveMode,
            float tilt,
            bool wheelsInAir
        ) {
            var vel = body.velocity.magnitude;
            // Speed along the car's own right axis, unlike vel, which is total speed in any
            // direction.
            var forwardVelocity = calcForwardVelocity();
            var angularVelocity = body.angularVelocity;
            // Braking starts only on released input with brakeWhenReleased; the partial-speed cap
            // below can also turn it on.
            var doBrake = driveMode == DriveMode.Nothing && brakeWhenReleased;
            driveModeForSounds = driveMode;

            if (driveMode == DriveMode.AccelerateForwardWithPartialSpeed) {
                // Only rightward motion is capped. Going over the partial cap switches to braking
                // even when brakeWhenReleased is off.
                if (body.velocity.x > 0 && vel > calculatedMaxSpeed * _partialSpeedPercent.value) {
                    driveMode = DriveMode.Nothing;
                    doBrake = true;
                }
            }
            else if (driveMode == DriveMode.AccelerateForward) {
                // Reaching the full cap just cuts drive without braking. Backward mode mirrors
                // this for leftward motion.
                if (body.velocity.x > 0 && vel > calculatedMaxSpeed) {
                    driveMode = DriveMode.Nothing;
                }
            }
            else if (driveMode == DriveMode.AccelerateBackward) {
                if (body.velocity.x < 0 && vel > calculatedMaxSpeed) {
                    driveMode = DriveMode.Nothing;
                }
            }

            // Start lowering speed before max speed reached
            var lowerToMaxSpeedMultiplier = 1.0f;

            // Lower speed when front wheel is not touching
            var lowerFrontWheelMultiplier = 1.0f;

            // If we are already at top speed or past it don't drive forward (if forward is pressed)
            var doDrive = driveMode != DriveMode.Nothing;

            // Smooth max speed
            if (driveMode != DriveMode.Nothing && smoothMaxSpeed) {
                // Within the last smoothMaxSpeedWindow units below max speed, drive fades linearly
                // to zero. For example, max 20, window 5, vel 17 gives (17-15)/5 = 0.4 and a
                // multiplier of 0.6. Lerp clamps, so vel at or above 20 gives 0.
                var smoothMaxSpeedEnd = calculatedMaxSpeed - smoothMaxSpeedWindow;
                if (vel > smoothMaxSpeedEnd) {
                    lowerToMaxSpeedMultiplier = Mathf.Lerp(1, 0, (vel - smoothMaxSpeedEnd) / smoothMaxSpeedWindow);
                }
            }

            // At low forward speed the multiplier rises from smoothSpeedupRatio to 1. For example,
            // threshold 10, ratio 0.1, forward velocity 5 gives 0.55. Negative forward velocity
            // clamps to the ratio, and Min keeps the stronger of the two slowdowns.
            if (driveMode != DriveMode.Nothing && smoothSpeedup && forwardVelocity < smoothSpeedupThreshold) {
                lowerToMaxSpeedMultiplier = Math.Min(
                    lowerToMaxSpeedMultiplier,
                    Mathf.Lerp(smoothSpeedupRatio, 1, forwardVelocity / smoothSpeedupThreshold)
                );
            }

            // Applies only when the left wheel has had no contact for lowerSpeedDelay seconds and
            // the body spins faster than the threshold in the positive direction.
            if (lowerSpeedWhenFrontWheelNotTouching
                && Time.fixedTime - lastWheelLeftCollision > lowerSpeedDelay
                && angularVelocity > lowerSpeedAngularVelocityThreshold
                ) {
                lowerFrontWheelMultiplier = Math.Min(lowerFrontWheelMultiplier, lowerSpeedRatio);
            }

            // For example, 1500 × boost 1 × 0.6 × 0.5 gives 450. It is zero whenever the mode is
            // Nothing, including after a cap was hit.
            var wheelSpeed = doDrive ? this.wheelSpeed * calculatedBoost * lowerToMaxSpeedMultiplier * lowerFrontWheelMultiplier : 0;

            if (driveMode == DriveMode.AccelerateBackward) wheelSpeed *= -1;

            // The local copy lets the override, partial scaling or brake force change this step's
            // force without touching the field.
            var wheelForce = this.wheelForce;
            var forceDriveMotor = doDrive;

            if (wheelForceOverride.isSome) {
                wheelForce = wheelForceOverride.__unsafeGetValue;
            }
            
            // When partial mode hit its cap, driveMode is already Nothing, so this branch is
            // skipped and the brake branch runs.
            if (driveMode == DriveMode.AccelerateForwardWithPartialSpeed ) {
                wheelForce *= _partialSpeedPercent.value;
            } else if (doBrake) {
                wheelSpeed = 0;
                wheelForce = brakeWheelForce;
                forceDriveMotor = true;
            }

            for (var i = 0; i < wheelJoints.Length; i++) {
                var iWheel = wheelJoints[i];

                var wheelMotor = iWheel.motor;
                // Umm... No idea why it works.. Seems like it's going one direction with one wheel and another wheel at the same time
                wheelMotor.motorSpeed = -wheelSpeed;
                // The acceleration curve, when set, replaces the torque limit per joint from that
                // joint's own speed.
                wheelMotor.maxMotorTorque = getWheelForce(wheelForce, iWheel.jointSpeed, driveMode);
                iWheel.motor = wheelMotor;

                // Before driving starts the motor is kept on; otherwise it is on only while
                // driving or braking.
                var useMotor = forceDriveMotor;
                if (!startedDriving) {
                    useMotor = true;
                    wheelMotor.motorSpeed = 0;
                }
                else if (!doBrake && disableMotorOnHighSpeed && iWheel.jointSpeed < -wheelSpeed) {
                    useMotor = false;
                }

                iWheel.useMotor = useMotor;
            }

            // Hinge wheels get the un-negated speed and the mirrored over-speed test.
            for (var i = 0; i < hingeJoints.Length; i++) {
                var hingeJoint = hingeJoints[i];

                var wheelMotor = hingeJoint.motor;
                wheelMotor.motorSpeed = wheelSpeed;
                wheelMotor.maxMotorTorque = getWheelForce(wheelForce, hingeJoint.jointSpeed, driveMode);
                hingeJoint.motor = wheelMotor;

                var useMotor = forceDriveMotor;
                if (!startedDriving) {
                    useMotor = true;
                    wheelMotor.motorSpeed = 0;
                }
                else if (!doBrake && disableMotorOnHighSpeed && hingeJoint.jointSpeed > wheelSpeed) {
                    useMotor = false;
                }

                hingeJoint.useMotor = useMotor;
            }

            // Slider motors get values written, but each one ends with its motor switched off.
            for (var i = 0; i < sliders.Length; i++) {
                var slider = sliders[i];

                var motor = slider.motor;
                motor.maxMotorTorque = 100;
                motor.motorSpeed = slider.jointTranslation * 100;
                slider.motor = motor;
                slider.useMotor = false;
            }

            // Direct body forces skip flipped cars, so a car on its roof is not pushed along.
            if (doDrive && !flippedOver) {
                var forceMul =
                    (driveMode == DriveMode.AccelerateBackward ? -1 : 1)
                    * lowerToMaxSpeedMultiplier;

                // Pushes along world x, not the car's facing, scaled by direction and by the
                // smooth-max-speed multiplier but not by boost.
                body.AddForce(new Vector2(
                    forceRight * forceMul,
                    0
                ));
                // Math.Sign(0) is 0, so a car with no spin at all also receives the torque.
                if (relativeForce != Vector2.zero) {
                    body.AddRelativeForce(relativeForce);
                }
                // if rotation force is used with addforce when jump is not pressed then bike start to rotate when ground is too sloppy
                // Prevent rotation force from returning the bike back and forth
                // it only applies when rotation force is set and it's pushing bike on different direction than current angular velocity
                if (!Mathf.Approximately(rotationForce, 0) && Math.Sign(rotationForce) != Math.Sign(angularVelocity)) {
                    body.AddTorque(rotationForce);
                }
            }


            // Fix false beating check
            framesSinceRBCollision++;

            // A recent collision of any rigidbody counts as no movement, which keeps a car that
            // keeps hitting things from refreshing the stuck timer.
            if (body.velocity.magnitude >= movingVelocityThreshold || framesSinceRBCollision > 10)
                lastMoveTime = Time.fixedTime;

            // Flipped over / can't move
            if (flippedOver && (Time.time - Math.Max(lastWheelCollision, lastMoveTime)) > cantMoveDelaySeconds) {
                // Each branch repeats on every step while the condition holds.
                switch (whenFlippedOver) {
                    case WhenFlippedOver.DoNothing:
                        break;
                    case WhenFlippedOver.Loose:
                        lost = true;
                        break;
                    case WhenFlippedOver.GetBackOnWheels:
                        autoTilting = true;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            // The Unity null check skips this when no particle system was found.
            if (isMotorcycleOn && mudParticles && useLegacyWheelParticles) {
                var emission = mudParticles.emission;
                emission.enabled = doMud;
                // Emission rate follows the left wheel's spin: 500 degrees per second gives 100
                // particles per second.
                emission.rateOverTime = new ParticleSystem.MinMaxCurve(Mathf.Abs(leftWheelJoint.jointSpeed) / 5f);
                // Cleared every step, so emission stays on only while the terrain collision
                // handler keeps setting it.
                doMud = false;
            }

            // Tilt with inertia
            if (autoTilting) {
                // Full tilt while airborne; on the first grounded step the tilt drops to 0 and
                // auto-tilting ends.
                currentTiltWithInertia = wheelsInAir ? 1 : 0;
                autoTilting = wheelsInAir;
            }
            else {
                // UnityOption enumerates zero or one value, so this loop body runs at most once.
                // An inertia of 0 makes the step infinite, which jumps straight to the target.
                foreach (var inertia in tiltInertia) {
                    switch (inertia.mode) {
                        case TiltInertia.Mode.MoveTowards:
                            currentTiltWithInertia
                                = Mathf.MoveTowards(currentTiltWithInertia, tilt, 1 / inertia.inertia);
                            break;
                        case TiltInertia.Mode.Lerp:
                            currentTiltWithInertia = Mathf.Lerp(currentTiltWithInertia, tilt, 1 / inertia.inertia);
                            break;
                    }
                }
                // With no inertia set, the raw input is used.
                if (tiltInertia.isNone) currentTiltWithInertia = tilt;
            }

            // The smoothed value stays in the field, so the next step continues from it.
            handleTilt(currentTiltWithInertia, tiltStrength, maxTiltSpeed, body, true, true);
        }

        /// <summary>
        /// Returns newForce unless a curve is set and the car is driving. Example: start 200, cap
        /// 50, threshold 1000, adjusted speed 500 gives 125. Lerp clamps, so speeds at or below 0
        /// give 200.
        /// </summary>
        float getWheelForce(float newForce, float jointSpeed, DriveMode driveMode) {
            if (accelerationSettings.isSome && driveMode != DriveMode.Nothing) {
                var settings = accelerationSettings.__unsafeGetValue;

                var acceleration = driveMode == DriveMode.AccelerateBackward ? settings.backwards : settings.forwards;
                
                // Negated in reverse so progress toward the threshold is positive in the driven
                // direction.
                var adjustedJointSpeed = driveMode == DriveMode.AccelerateBackward ? -jointSpeed : jointSpeed;

                return Mathf.Lerp(
                    acceleration.startingWheelForce,
                    acceleration.cappedWheelForce,
                    adjustedJointSpeed / acceleration.wheelSpeedThreshold
                );
            }
            return newForce;
        }

        /// <summary>
        /// Projects velocity onto the car's local right axis. A car tilted 90° moving right at 10
        /// gives 0.
        /// </summary>
        protected float calcForwardVelocity() {
            var direction = body.transform.right.normalized;
            return Vector3.Dot(direction, body.velocity);
        }

        /// <summary>
        /// Restarts the stuck timer so a reset car is not immediately treated as stuck.
        /// </summary>
        public override void resetState() {
            base.resetState();
            lastMoveTime = Time.time;
        }

        /// <summary>
        /// Must run before the first physics step. base.init is called last, so the joint arrays
        /// and subscriptions already exist when it runs.
        /// </summary>
        public override void init(bool realPlayer, Option<CarInitData> carInitData) {
            // Only joints marked useMotor in the prefab are driven.
            wheelJoints = gameObject.GetComponentsInChildren<WheelJoint2D>().Where(c => c.useMotor).ToArray();
            // The "wheel" match is case-sensitive, while the "left" match below ignores case.
            hingeJoints =
                gameObject.GetComponentsInChildren<HingeJoint2D>()
                    .Where(c => c.useMotor && c.gameObject.name.Contains("wheel"))
                    .ToArray();
            foreach (var iHingeJoint in hingeJoints) {
                if (iHingeJoint.gameObject.name.ToLower().Contains("left")) {
                    leftWheelJoint = iHingeJoint;
                }
            }

            sliders = gameObject.GetComponentsInChildren<SliderJoint2D>().Where(c => c.useMotor).ToArray();

            // This and the motorcycle branch use leftWheelJoint, so they need a motorized hinge
            // named with "wheel" and "left".
            if (lowerSpeedWhenFrontWheelNotTouching) {
                leftWheelJoint.gameObject.EnsureComponent<Collision2DObs>().collisionEnterStay.subscribe(
                    gameObject, c => {
                        lastWheelLeftCollision = Time.fixedTime;
                    }
                );
            }

            // Finds inactive particle systems too, because true is passed; the first one found is
            // used.
            if (isMotorcycleOn && useLegacyWheelParticles) {
                mudParticles = gameObject.getComponentInChildren<ParticleSystem>(true);
                if (mudParticles) {
                    mudParticles.Play();
                }

                // Only contacts with the terrain layer enable mud for the current step.
                leftWheelJoint.gameObject.EnsureComponent<Collision2DObs>().collisionEnterStay.subscribe(
                    gameObject, c => {
                        // terrain / ground
                        if (c.gameObject.layer == (int) unity_setting_handles.Layers.Terrain) doMud = true;
                    }
                );
            }

            // Only real players track rigidbody collisions, so other cars never reset the counter.
            if (realPlayer) {
                gameObject
                    .GetComponentsInChildren<Rigidbody2D>()
                    .map(b => b.gameObject.EnsureComponent<Collision2DObs>().collisionEnterStay)
                    .joinAll()
                    .subscribe(gameObject, c => { framesSinceRBCollision = 0; });
            }

            base.init(realPlayer, carInitData);
        }

        /// <summary>
        /// Values of the inspector setting whenFlippedOver, read in updatePhysicsInner.
        /// </summary>
        enum WhenFlippedOver {
            Loose,
            DoNothing,
            GetBackOnWheels
        }
    }

    /// <summary>
    /// An immutable, value-compared bundle of speed, friction, both acceleration curves and tilt.
    /// </summary>
    public struct CarProperties : IEquatable<CarProperties> {
        public readonly float maxSpeed;
        public readonly float tireFriction;
        public readonly Car.CarAcceleration forwardAcceleration;
        public readonly Car.CarAcceleration backwardAcceleration;
        public readonly CarProperties.Tilt tilt;

        public CarProperties(
            float maxSpeed,
            float tireFriction,
            Car.CarAcceleration forwardAcceleration,
            Car.CarAcceleration backwardAcceleration,
            CarProperties.Tilt tilt
        ) {
            this.maxSpeed = maxSpeed;
            this.tireFriction = tireFriction;
            this.forwardAcceleration = forwardAcceleration;
            this.backwardAcceleration = backwardAcceleration;
            this.tilt = tilt;
        }

        public override string ToString() =>
            $"CarProperties(maxSpeed: {maxSpeed}, " +
            $"tireFriction: {tireFriction}, " +
            $"forwardAcceleration: {forwardAcceleration}, " +
            $"backwardAcceleration: {backwardAcceleration}, " +
            $"tilt: {tilt})";

        public override int GetHashCode() {
            unchecked {
                var hashCode = maxSpeed.GetHashCode();
                hashCode = (hashCode * 397) ^ tireFriction.GetHashCode();
                hashCode = (hashCode * 397) ^ forwardAcceleration.GetHashCode();
                hashCode = (hashCode * 397) ^ backwardAcceleration.GetHashCode();
                hashCode = (hashCode * 397) ^ tilt.GetHashCode();
                return hashCode;
            }
        }

        public bool Equals(CarProperties other) =>
            maxSpeed.Equals(other.maxSpeed)
            && tireFriction.Equals(other.tireFriction)
            && forwardAcceleration.Equals(other.forwardAcceleration)
            && backwardAcceleration.Equals(other.backwardAcceleration)
            && tilt.Equals(other.tilt);

        public override bool Equals(object obj) {
            if (obj == null) return false;
            return obj is CarProperties && Equals((CarProperties) obj);
        }

        public static bool operator ==(CarProperties left, CarProperties right) => left.Equals(right);
        public static bool operator !=(CarProperties left, CarProperties right) => !left.Equals(right);

        /// <summary>
        /// Tilt speed and strength compared by value.
        /// </summary>
        public struct Tilt : IEquatable<Tilt> {
            public readonly float tiltSpeed;
            public readonly float tiltStrength;

            public Tilt(float tiltSpeed, float tiltStrength) {
                this.tiltSpeed = tiltSpeed;
                this.tiltStrength = tiltStrength;
            }

            public override string ToString() =>
                $"Tilt(tiltSpeed: {tiltSpeed}, tiltStrength: {tiltStrength})";

            public override int GetHashCode() {
                unchecked {
                    var hashCode = tiltSpeed.GetHashCode();
                    hashCode = (hashCode * 397) ^ tiltStrength.GetHashCode();
                    return hashCode;
                }
            }

            public bool Equals(Tilt other) =>
                tiltSpeed.Equals(other.tiltSpeed) && tiltStrength.Equals(other.tiltStrength);

            public override bool Equals(object obj) {
                if (obj == null) return false;
                return obj is Tilt && Equals((Tilt) obj);
            }

            public static bool operator ==(Tilt left, Tilt right) => left.Equals(right);
            public static bool operator !=(Tilt left, Tilt right) => !left.Equals(right);
        }
    }

    /// <summary>
    /// How fast a car drives: its wheels' motor speed and the force that pushes it right. apply
    /// puts them on a car, as EnemySpeedByDistance does when a bot's distance to the player changes.
    /// </summary>
    [Serializable]
    public class CarSpeedParameters {
        public float wheelSpeed = 1500;
        public float forceRight = 100;

        /// <summary>
        /// Overwrites only these two fields; the other speed settings are left as they were.
        /// </summary>
        public void apply(Car car) {
            car.wheelSpeed = wheelSpeed;
            car.forceRight = forceRight;
        }
    }
}
