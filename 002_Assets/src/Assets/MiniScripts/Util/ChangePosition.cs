/*
 * Moves the configured object to another Transform's world position, leaving its rotation and
 * scale unchanged.
 */
using UnityEngine;

namespace Assets.MiniScripts.Util {
  class ChangePosition : MonoBehaviour {
    [SerializeField] Transform objectToMove;

    public void MoveToPosition(Transform transform) {
      objectToMove.position = transform.position;
    }
  }
}
