/*
 * Scales an object to touchScale while colliders on masked layers touch it, then eases it back to
 * its original scale each physics step. The collision callbacks reset a frame counter that
 * FixedUpdate reads and advances.
 */
using AdvancedInspector;
using UnityEngine;

namespace Assets.Code.Utils {
  [AdvancedInspector(true)]
  class ScaleOnTouch : MonoBehaviour {
    public Vector3 touchScale = Vector3.one;
    public LayerMask mask = -1;
    [AdvancedInspector.Help("objectHelp")] public Transform objectToScale;
    public float scaleBackSpeed = 5;

    Vector3 originalScale;
    int framesSinceCollide = 100;

    internal void Start() {
      if (objectToScale == null) objectToScale = transform;
      originalScale = objectToScale.localScale;
      // touchScale is entered as a multiplier and becomes an absolute scale here: an original of
      // (2,2,1) times (1,0.5,1) gives (2,1,1).
      touchScale = Vector3.Scale(originalScale, touchScale);
    }

    internal void FixedUpdate() {
      // The touch scale holds for three steps after the last contact (counter 0, 1, 2) before the
      // Lerp back starts.
      if (framesSinceCollide <= 2) objectToScale.localScale = touchScale;
      else objectToScale.localScale = Vector3.Lerp(objectToScale.localScale, originalScale, Time.fixedDeltaTime * scaleBackSpeed);
      framesSinceCollide++;
    }

    internal void OnCollisionEnter2D(Collision2D collision) { 
      collide(collision);
    }

    internal void OnCollisionStay2D(Collision2D collision) { 
      collide(collision);
    }

    void collide(Collision2D collision) {
      if (framesSinceCollide == 0) return; // we don't want to bounce back
      if ((1 << collision.gameObject.layer & mask) == 0) return;
      framesSinceCollide = 0;
    }

    HelpItem objectHelp() {
      if (!objectToScale) return new HelpItem(HelpType.Error, "Object To Scale not set");
      if (objectToScale.gameObject.GetComponent<Collider2D>() != null ||
          objectToScale.gameObject.GetComponent<Collider>() != null)
        return new HelpItem(HelpType.Warning, "Object To Scale should not contain Colliders");
      return null;
    }
  }
}
