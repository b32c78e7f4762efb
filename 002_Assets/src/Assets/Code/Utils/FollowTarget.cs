/*
 * Copies chosen position axes, and optionally rotation, from a target onto this object, in Update
 * or FixedUpdate. The target is either an assigned transform or the player car's body, looked up
 * from the play screen.
 */
using Assets.Code.Cars;
using Assets.Code.Screens;
using AdvancedInspector;
using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Code.Utils {
  [AdvancedInspector(true)]
  public class FollowTarget : MonoBehaviour {
    public enum TargetType {
      TRANSFORM,
      PLAYER_CAR
    }

    public TargetType targetType;
    bool targetIsTransform { get { return targetType == TargetType.TRANSFORM; } }

    /// <summary>
    /// The inspector shows this field only when the target type is TRANSFORM.
    /// </summary>
    [Inspect("targetIsTransform")]
    [Expandable(false)]
    public Transform target;

    public enum UpdateType {
      FIXED_UPDATE,
      UPDATE,
    }
    public UpdateType type;
    public bool x, y, z;
    public bool rotation;
    Transform baseCarTransform;

    void follow() {
      // The car body transform is cached once found; Unity treats a destroyed transform as false,
      // so after the car is replaced the lookup runs again.
      var t = targetType == TargetType.PLAYER_CAR
        ? // Get car dynamically, because it might change.
          (baseCarTransform ? baseCarTransform : (baseCarTransform = PlayScreen.carInstance.fold<Transform>(
            () => null,
            car => car.body.transform
          )))
        : target
      ;

      // With no target yet, the object stays where it is.
      if (!t) return;

      var pos = transform.position;
      var targetPos = t.position;
      
      if (x) pos.x = targetPos.x;
      if (y) pos.y = targetPos.y;
      if (z) pos.z = targetPos.z;

      transform.position = pos;
      if (rotation) transform.rotation = t.rotation;
    }

    /// <summary>
    /// Only the callback that matches type moves the object, so it moves once per step of that
    /// loop.
    /// </summary>
    public void FixedUpdate() {
      if (type == UpdateType.FIXED_UPDATE) follow();
    }

    public void Update() {
      if (type == UpdateType.UPDATE) follow();
    }
  }
}
