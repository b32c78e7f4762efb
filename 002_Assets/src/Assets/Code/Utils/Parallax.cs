/*
 * Moves this layer sideways by a fraction of the main camera's horizontal movement each frame,
 * giving a parallax effect.
 */
using UnityEngine;

namespace Assets.Code.Utils {
  public class Parallax : MonoBehaviour {
    Transform cameraTransform;

    public float parallaxFactor = 1;

    float prevX;
    
    public void LateUpdate() {
      if (cameraTransform == null) {
        var mainCamera = Camera.main;
        if (mainCamera == null) return;
        
        cameraTransform = mainCamera.transform;
        if (cameraTransform == null) return;
        
        // Seeding prevX with the camera position makes the first frame's shift zero.
        prevX = cameraTransform.position.x;
      }
      
      var cameraPos = cameraTransform.position.x;
      var myPos = transform.localPosition;
      // With factor 0.5, a camera move of 2 units shifts the layer 1 unit in local x.
      myPos.x += (cameraPos - prevX) * parallaxFactor;
      transform.localPosition = myPos;
      
      prevX = cameraPos;
    }
  }
}
