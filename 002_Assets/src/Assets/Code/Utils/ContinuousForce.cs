/*
 * Adds the force movement to the Rigidbody2D every physics step. Start fetches body before
 * FixedUpdate uses it.
 */
using UnityEngine;
using com.beltelor.TLPLib.Components.Interfaces;

namespace Assets.Code.Utils {
	[RequireComponent(typeof(Rigidbody2D))]
	public class ContinuousForce : MonoBehaviour, IMB_Start, IMB_FixedUpdate {
	    [SerializeField] Vector2 movement = Vector2.right;
		protected Rigidbody2D body;

		public void Start() { body = GetComponent<Rigidbody2D>(); }

		public void FixedUpdate() { body.AddForce(movement); }
	}
}
