/*
 * On each physics step, moves this object's Rigidbody2D to copy the target's x position, y
 * position and z rotation, each only when its flag is set.
 */
using AdvancedInspector;
using com.beltelor.TLPLib.Components.Interfaces;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Utils {
  [AdvancedInspector(true)]
  [RequireComponent(typeof(Rigidbody2D))]
  public class FollowTargetBody : MonoBehaviour,
    IMB_Awake, IMB_FixedUpdate
  {
    [Expandable(false), NotNull]
    public Transform target;
    Rigidbody2D rb;

    public bool x, y, rotation;

    /// <summary>
    /// The body is cached here and FixedUpdate depends on it.
    /// </summary>
    public void Awake() {
      rb = GetComponent<Rigidbody2D>();
    }

    public void FixedUpdate() => follow();

    void follow() {
      var position = rb.position;
      var targetPosition = target.position;
      // An axis whose flag is off keeps the body's own value; for example, with only x set, y
      // stays where it is.
      if (x) position.x = targetPosition.x;
      if (y) position.y = targetPosition.y;
      rb.MovePosition(position);
      if (rotation) rb.MoveRotation(target.rotation.eulerAngles.z);
    }
  }
}
