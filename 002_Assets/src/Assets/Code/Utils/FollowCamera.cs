using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Code.Utils {
  /* Makes current game object follow current camera on given axis. Useful for
   * background layers. */
  public class FollowCamera : MonoBehaviour, IMB_Update {
    Transform cameraTransform;
    /// <summary>
    /// Axes left false keep this object's own coordinate, and offset applies only to followed axes.
    /// </summary>
    public bool x, y, z;
    public bool rotation;
    public Vector3 offset;

    public void Update() {
      // A destroyed camera compares equal to null, so a new main camera is looked up again.
      if (cameraTransform == null) {
        // Some lightweight object - ok to call it every frame until we have it.
        var camera = Camera.main;

        if (camera == null) return;
        cameraTransform = camera.transform;
      }
      
      var pos = transform.position;
      var cameraPosition = cameraTransform.position;
      
      if (x) pos.x = cameraPosition.x + offset.x;
      if (y) pos.y = cameraPosition.y + offset.y;
      if (z) pos.z = cameraPosition.z + offset.z;

      transform.position = pos;

      if (rotation) transform.rotation = cameraTransform.rotation;
    }
  }
}
