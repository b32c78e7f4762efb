/*
 * Over breakingDuration seconds, caps the body's horizontal speed along a line falling from its
 * starting speed to zero. The cap never speeds the body up and keeps its direction and vertical
 * velocity.
 */
using UnityEngine;
using System.Collections;
using com.beltelor.TLPLib.Extensions;

namespace Assets.Code.Utils {
	public class RigidBody2DUtils {
		public static IEnumerator breakRoutineV2(Rigidbody2D body, float breakingDuration) {
			var waitFixed = new WaitForFixedUpdate();
			yield return waitFixed;
			var startTime = Time.time;
			var breakTime = startTime + breakingDuration;
			
			var startVelocityX = Mathf.Abs(body.velocity.x);
			while (Time.time < breakTime) {
				// The reversed bounds give 1 at the start and 0 at breakTime; for a speed of 10
				// over 2 seconds, the cap is 5 after 1 second.
				var factor = Mathf.InverseLerp(breakTime, startTime, Time.time);
				var targetVelocity = startVelocityX * factor;
				if (Mathf.Abs(body.velocity.x) > targetVelocity) {
					body.velocity = new Vector2(Mathf.Sign(body.velocity.x) * targetVelocity, body.velocity.y);
				}
				yield return waitFixed;
			}
		}
	}
}
