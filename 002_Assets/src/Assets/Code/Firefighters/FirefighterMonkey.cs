/*
 * Moves a firefighter along x through three states. RUNNING pushes right until the cannon has a
 * target after half a second. ACTIVE sprays and closes in to walkDistanceFromFire. RETURNING flips
 * the sprite, moves to the Enemy layer and pushes left. Once timeElapsed passes activeTime, the
 * state turns to RETURNING regardless of anything else.
 */
using Assets.modules.module_attributes;
using com.beltelor.TLPLib.Extensions;
using GameObjectExts = com.beltelor.TLPLib.Extensions.GameObjectExts;
using unity_setting_handles;
using UnityEngine;

namespace Assets.Code.Firefighters {
	class FirefighterMonkey : MonoBehaviour {
		public Rigidbody2D body;
		public float maxSpeed = 20;
		public float force = 10;
		public float activeTime = 5;
		public float brakeRatio = 1;
		public float walkDistanceFromFire = 17;
		public FirefighterCannon cannon;

		enum State {
			RUNNING, ACTIVE, RETURNING
		}
		float timeElapsed;
		Collider2D cannonTarget;
		State curState;

		[UsedImplicitly]
		internal void Start() {
			// The cannon reads triggers from this body.
			cannon.init(body);
		}

		void changeState(State nextState) {
			// A repeated state is ignored, so the flip and layer change happen once.
			if (nextState == curState) return;
			curState = nextState;
			switch (nextState) {
					case State.ACTIVE:
						// Records the fire locked on at the start, so a switch to another fire
						// also counts as losing it.
						cannonTarget = cannon.activeTarget;
						break;
					case State.RETURNING:
						var scale = transform.localScale;
						scale.x *= -1;
						transform.localScale = scale;
						gameObject.setLayerRecursively((int) Layers.Enemy);
						break;
			}
		}

		[UsedImplicitly]
		internal void FixedUpdate() {
			timeElapsed += Time.fixedDeltaTime;
			if (timeElapsed > activeTime) changeState(State.RETURNING);
			if (curState == State.RUNNING) {
				goForward();
				if (cannon.activeTarget && timeElapsed > 0.5f) changeState(State.ACTIVE);
				cannon.enableCannon(false);
			} else if (curState == State.ACTIVE) {
				cannon.enableCannon(true);
				// Somehow left the fire area
				if (!cannon.activeTarget || cannon.activeTarget != cannonTarget) {
					changeState(State.RETURNING);
				} else if (cannon.activeTarget.transform.position.x - transform.position.x > walkDistanceFromFire)
					goForward();
				else
					stop();
			} else if (curState == State.RETURNING) {
				cannon.enableCannon(false);
				if (body.velocity.x > -maxSpeed)
					body.AddForce(new Vector2(-force, 0));
			}
		}

		void stop() {
			// Pushes against the current x velocity in proportion to brakeRatio.
			body.AddForce(new Vector2(-body.velocity.x * brakeRatio, 0));
		}

		void goForward() {
			// Force is only added below maxSpeed, which caps forward speed at about that value.
			if (body.velocity.x < maxSpeed)
				body.AddForce(new Vector2(force, 0));
		}
	}
}
