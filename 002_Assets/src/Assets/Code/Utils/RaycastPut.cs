/*
 * One frame after Start, drops the object onto the first 2D collider hit by a downward ray cast
 * from four units above it.
 */
using com.beltelor.TLPLib.Concurrent;
using UnityEngine;

namespace Assets.Code.Utils {
  class RaycastPut : MonoBehaviour {
    void Start() { ASync.NextFrame(this, run); }

    void run() {
      var hit = Physics2D.Raycast(transform.position + Vector3.up * 4, -Vector2.up);
      // If nothing is hit, the object stays where it is.
      if (hit.collider != null) { transform.position = hit.point; }
    }
  }
}
