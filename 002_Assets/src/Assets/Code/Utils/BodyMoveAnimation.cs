/*
 * Each physics step, shifts the Rigidbody2D's position by movement units per second, without
 * applying force.
 */
using UnityEngine;

namespace Assets.Code.Utils {
	[RequireComponent(typeof(Rigidbody2D))]
	public class BodyMoveAnimation : MonoBehaviour {
	    [SerializeField] Vector2 movement = Vector2.right;
		Rigidbody2D body;

		void Start() { body = GetComponent<Rigidbody2D>(); }

		void FixedUpdate() { body.position += movement * Time.fixedDeltaTime; }
	}
}
