/*
 * Rotates the object about an axis perpendicular to the body's velocity, by an angle proportional
 * to its speed.
 */
using UnityEngine;

namespace Assets.Code.Utils {
  public class RotateLeaf : MonoBehaviour {
    public Rigidbody2D body;
    public float speed = 1f;

    internal void Update() {
      var velocity = body.velocity;
      var v = velocity.magnitude;
      if (v > 0)
        transform.Rotate(new Vector3(velocity.y, -velocity.x), v * speed * Time.deltaTime);
    }
  }
}
