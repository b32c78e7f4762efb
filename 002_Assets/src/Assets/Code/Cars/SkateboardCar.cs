/*
 * Drives a skateboard-style car by turning left-wheel contacts with the configured railing tags
 * into a rail state, publishing speed, rail state and obstacle hits as reactive values, limiting
 * the body's tilt, and choosing one continuous sound from the animation state. Collision callbacks
 * set railingThisFrame, and updatePhysicsInner copies it into isRailing and then clears it, so
 * isRailing covers only the contacts since the previous physics update. soundControl starts a new
 * continuous sound at once, but a request for no sound only arms a countdown that onFixedUpdate
 * runs down. Short gaps between states therefore do not cut the sound.
 */
using System;
using Assets.Code.Screens;
using Assets.Code.Utils;
using JetBrains.Annotations;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using unity_setting_handles;

namespace Assets.Code.Cars {
	using com.beltelor.TLPLib.Reactive;
	public class SkateboardCar : Car {
		/// <summary>
		/// Number of fixed updates to wait, after a state asks for no continuous sound, before the
		/// current one is stopped.
		/// </summary>
		private const int DISABLE_RAIL_SOUND_AFTER_FRAMES = 4;

		[SerializeField] private UnityEngine.GameObject[] disableWhileFellDown;

		[SerializeField] private UnityEngine.GameObject[] enableWhileInvulnerable;

		[SerializeField] private float maxTiltAngle = 45;

		[SerializeField, AdvancedInspector.TextField(AdvancedInspector.TextFieldType.Tag)] private string[] railingTags;

		[SerializeField, NotNull] private Assets.modules.module_sounds.SoundEffectPlayer jumpSound;
		[SerializeField, NotNull] private Assets.modules.module_sounds.SoundEffectPlayer landSound;
		[SerializeField, NotNull] private Assets.modules.module_sounds.ContinuousSoundPlayer ridingSound;
		[SerializeField, NotNull] private TagRailSound[] railSounds;

		[Serializable]
		private struct TagRailSound {
			[SerializeField, NotNull] private Assets.modules.module_sounds.ContinuousSoundPlayer _railSound;
			[SerializeField, AdvancedInspector.TextField(AdvancedInspector.TextFieldType.Tag)] private string _tag;

			public Assets.modules.module_sounds.ContinuousSoundPlayer railSound { get { return _railSound; } }
			public string tag { get { return _tag; } }
		}

		/// <summary>
		/// Pending-stop countdown; zero means no stop is pending.
		/// </summary>
		private int disableRailSoundAfterFrames = 0;
		private bool railingThisFrame = false;

		/// <summary>
		/// The continuous player that is currently active; it is stopped before being replaced and
		/// is the one pauseSounds toggles.
		/// </summary>
		private Option<Assets.modules.module_sounds.ContinuousSoundPlayer> currentSound =
			Option<Assets.modules.module_sounds.ContinuousSoundPlayer>.None;


		private readonly IRxRef<bool> _isRailing = RxRef.a(false);
		public IRxVal<bool> isRailing { get { return _isRailing; } }

		private readonly IRxRef<float> _carVelocity = RxRef.a(0f);
		public IRxVal<float> carVelocity { get { return _carVelocity; } }

		private readonly Subject<Unit> _obstacleHit = new Subject<Unit>();
		public IObservable<Unit> obstacleHit { get { return _obstacleHit; } }

		/// <summary>
		/// Tag of the rail the left wheel last touched; a contact with anything that is not a rail
		/// resets it to None. It picks the rail sound while spinning.
		/// </summary>
		private readonly IRxRef<Option<string>> railTag = RxRef.a(Option<string>.None);
		
		public override void init(bool realPlayer, Option<CarInitData> carInitData) {
			base.init(realPlayer, carInitData);

			leftWheel.gameObject.EnsureComponent<Collision2DObs>()
				.collisionEnterStay
				.subscribe(gameObject, c => {
					// A non-rail contact clears railTag but leaves railingThisFrame set if an
					// earlier contact in the same step was a rail.
					if (checkRailing(c)) {
						railTag.value = c.transform.tag.some();

					    railingThisFrame = true;
					}
					else {
						railTag.value = Option<string>.None;
					}
				});

			carTrigger.subscribe(gameObject, c => {
				if (c.CompareTag(Tags.skateboard_obstacle)) _obstacleHit.push(F.unit);
			});

			// When the counter reaches zero the current continuous sound stops. A new sound
			// started during the countdown cancels it.
			onFixedUpdate.subscribe(gameObject, _ => {
				if (disableRailSoundAfterFrames > 0) {
					disableRailSoundAfterFrames--;
					if (disableRailSoundAfterFrames == 0) {
						realSetNewContinuousSound(F.none<Assets.modules.module_sounds.ContinuousSoundPlayer>());
					}
				}
			});
		}

		private bool checkRailing(Collision2D collision) {
			bool found = false;
			foreach (string t in railingTags) {
				if (collision.collider.CompareTag(t)) {
					found = true;
					break;
				}
			}
			return found;
		}

		protected override void updatePhysicsInner(DriveMode driveMode, float tilt, bool wheelsInAir) {
			// Zero is passed as the tilt so the base class applies no player tilt; the tilt is
			// handled below with the angle limits.
			base.updatePhysicsInner(driveMode, 0, wheelsInAir);
			_carVelocity.value = body.velocity.magnitude;
			
			float t = body.transform.eulerAngles.z;
			// eulerAngles.z lies in 0..360, so angles from 90 to 270 count as upside down; for
			// example, 100 degrees counts as flipped.
			flippedOver = !(t < 90f || t > 270f);
			// With maxTiltAngle 45, an angle of 60 gets half-strength negative torque and 300 gets
			// positive torque, both pushing back toward level. Angles of 20 or 340 fall through to
			// the normal player tilt.
			if (t < 180f && t > maxTiltAngle) {
				body.AddTorque(-tiltStrength * 0.5f);
			} else if (t > 180f && t < 360f - maxTiltAngle) {
				body.AddTorque(tiltStrength * 0.5f);
			} else {
				handleTilt(tilt, tiltStrength, maxTiltSpeed, body, t > 90f || t < maxTiltAngle, t < 270f || t > 360f - maxTiltAngle);
			}

			// Publish the result and reset the flag for the next physics step.
			_isRailing.value = railingThisFrame;
			railingThisFrame = false;
		}

		public void setKnockedDownState(bool isKnockedDown) {
			foreach(GameObject go in disableWhileFellDown) {
				go.SetActive(!isKnockedDown);
			}
		}

		public void setInvulnerabilityState(bool isInvulnerable) {
			foreach (GameObject go in enableWhileInvulnerable) {
				go.SetActive(isInvulnerable);
			}
		}

		public void soundControl(SkateboardAnimState prevState, SkateboardAnimState currentState) {
			// A landing takes precedence over the jump sound; only a change out of Falling counts.
			if (justLanded(prevState, currentState)) {
				landSound.play();
			} else if (currentState == SkateboardAnimState.Jumping) {
				jumpSound.play();
			}

			switch (currentState) {
				case SkateboardAnimState.Riding:
					trySetNewContinuousSound(ridingSound.some());
					break;

				// Uses the rail sound whose tag matches railTag and falls back to the riding
				// sound, so this branch always passes Some.
				case SkateboardAnimState.SpinningFaster: // fallthrough
				case SkateboardAnimState.SpinningMuchFaster:
					trySetNewContinuousSound(
						railTag.value
							.flatMap(tryGetRailSound)
							.getOrElse(ridingSound)
							.some()
					);
					break;

				default:
					// All the other situations don't have sound effects associated with them.
					trySetNewContinuousSound(Option<Assets.modules.module_sounds.ContinuousSoundPlayer>.None);
					break;
			}
		}
	
		/// <summary>
		/// Spinning counts as a landing even though it has no continuous sound of its own.
		/// </summary>
		private bool justLanded(SkateboardAnimState prevState, SkateboardAnimState currentState) {
			if (prevState != SkateboardAnimState.Falling) return false;
			switch (currentState) {
				case SkateboardAnimState.Riding:
				case SkateboardAnimState.Spinning:
				case SkateboardAnimState.SpinningMuchFaster:
				case SkateboardAnimState.SpinningFaster:
				case SkateboardAnimState.KnockedDown:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// The first entry with an equal tag wins when tags repeat.
		/// </summary>
		private Option<Assets.modules.module_sounds.ContinuousSoundPlayer> tryGetRailSound(string tag) {
			return railSounds.collectFirst(tagSound => (tagSound.tag == tag).opt(tagSound.railSound));
		}

		private void trySetNewContinuousSound(Option<Assets.modules.module_sounds.ContinuousSoundPlayer> newSound) {
			// Some plays at once and cancels any pending stop; None only restarts the countdown at
			// DISABLE_RAIL_SOUND_AFTER_FRAMES.
			if (newSound.isSome) {
				disableRailSoundAfterFrames = 0;
				realSetNewContinuousSound(newSound);
			} else {
				disableRailSoundAfterFrames = DISABLE_RAIL_SOUND_AFTER_FRAMES;
			}
		}

		private void realSetNewContinuousSound(Option<Assets.modules.module_sounds.ContinuousSoundPlayer> newSound) {
			foreach (var sound in currentSound) sound.stop();
			foreach (var sound in newSound) sound.play();
			currentSound = newSound;
		}

		/// <summary>
		/// currentSound is left unchanged, so resuming plays the same player again.
		/// </summary>
		public void pauseSounds(bool isPaused) {
			foreach (var player in currentSound) {
				if (isPaused) {
					player.stop();
				} else {
					player.play();
				}
			}
		}
	}
}
