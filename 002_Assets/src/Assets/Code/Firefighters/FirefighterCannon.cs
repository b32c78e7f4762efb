/*
 * Aims a cannon at fire-tagged triggers that touch the given body, and wears down the current
 * target while spraying is on. init subscribes to the body's trigger enter and exit events, which
 * keep activeColliders in arrival order. refreshColliders picks the target from that list.
 * FixedUpdate drops a target that was destroyed or had its collider disabled, turns toward any
 * remaining target, and deals damage only after enableCannon(true). Until init sets body,
 * FixedUpdate returns at once.
 */
using System.Linq;
using Assets.Code.Utils;
using Assets.modules.module_sounds;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using unity_setting_handles;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Code.Firefighters {
	class FirefighterCannon : MonoBehaviour, IMB_Start, IMB_FixedUpdate {
		[FormerlySerializedAs("particles")] public ParticleSystem waterParticles;
		public ContinuousSoundPlayer sound;

		Rigidbody2D body;
		bool hasTarget { get; set; }
		public Collider2D activeTarget { get; private set; }
		System.Collections.Generic.List<Collider2D> activeColliders;
		ParticleSystem.EmissionModule emission;
		bool cannonEnabled { get; set; }
		bool rotateToTarget;

		public void Start() {
			if (!sound) sound = GetComponent<ContinuousSoundPlayer>();
		}

		/// <summary>
		/// Triggers are read from the body's game object, not the cannon's, so the body defines the
		/// detection area; the cannon starts switched off.
		/// </summary>
		public void init(Rigidbody2D body, bool rotateToTarget = true) {
			this.rotateToTarget = rotateToTarget;
			this.body = body;
			if (waterParticles) emission = waterParticles.emission;
			activeColliders = new System.Collections.Generic.List<Collider2D>();
			body.gameObject.EnsureComponent<TriggerEnter2D>().triggerEnter
				.filter(filter)
				.subscribe(gameObject, c => {
					activeColliders.Add(c);
					refreshColliders();
				});
			body.gameObject.EnsureComponent<TriggerExit2D>().triggerExit
				.filter(filter)
				.subscribe(gameObject, c => {
					if (activeColliders.Contains(c)) {
						activeColliders.Remove(c);
						refreshColliders();
					}
				});
			enableCannon(false);
		}

		void refreshColliders() {
			// A current target is kept while it is still listed; otherwise the oldest entry takes
			// over, e.g. A then B enter, A exits, so B is chosen.
			if (activeTarget == null || !(activeColliders.Contains(activeTarget))) {
				if (activeColliders.Contains(activeTarget)) activeColliders.Remove(activeTarget);
				activeTarget = null;
				hasTarget = false;
				if (activeColliders.Count > 0) {
					activeTarget = activeColliders.First();
					hasTarget = true;
				}
			}
		}

		bool filter(Collider2D collider) {
			return collider.CompareTag(Tags.fire);
		}

		public void enableCannon(bool enable) {
			if (waterParticles) emission.enabled = enable;
			cannonEnabled = enable;
			if (sound) {
				if (enable) sound.play();
				else sound.stop();
			}
		}

		public void FixedUpdate() {
			if (!body) return;
			// With no target, the cannon settles 10 degrees above the body's own rotation.
			var angle = body.transform.rotation.eulerAngles.z + 10;
			if (hasTarget) {
				if (!activeTarget || !activeTarget.enabled) {
					if (activeColliders.Contains(activeTarget)) activeColliders.Remove(activeTarget);
					activeTarget = null;
					hasTarget = false;
					refreshColliders();
				}
				if (activeTarget) {
					var direction = (activeTarget.transform.position - transform.position);
					// Raises the aim by a fifth of the distance: a target 10 units to the right at
					// equal height gives direction (10, 2), about 11.3 degrees.
					direction.y += direction.magnitude * 0.2f;
					angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
					// Damage is one physics step's duration, so the fire's lifeTime becomes
					// seconds of continuous spraying.
					if (cannonEnabled) activeTarget.GetComponent<FirefighterFire>().opt()
						.each(_ => _.takeDamage(Time.fixedDeltaTime));
				}
			}
			// Each step covers fixedDeltaTime times 10 of the remaining turn, e.g. 0.2 with a 0.02
			// s step.
			if (rotateToTarget) 
				transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, 0, angle), Time.fixedDeltaTime * 10);
		}
	}
}
