/*
 * Turns a reactive pointer position into a value for how far the pointer sits along a rectangular
 * zone, and can show that value as an image's alpha. Init maps each screen position through the
 * zone's RectTransform into a float stream, and changeImageAlpha subscribes to that stream's
 * changes. The rotate90 flag makes both the stream and the editor gizmo use the zone's vertical
 * axis instead of its horizontal one.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using UnityEngine.UI;
using static com.beltelor.TLPLib.Extensions.ColorExts;
using static UnityEngine.RectTransformUtility;

namespace Assets.Code.UI {
  public class PointerHoverZoneBinding : MonoBehaviour, IMB_OnDrawGizmosSelected {
    [SerializeField]
    Image image;

    public class Init {
      readonly PointerHoverZoneBinding backing;
      public readonly IRxVal<float> percentageInZone;

      public Init(PointerHoverZoneBinding backing, Camera canvasCamera, IRxVal<ScreenPosition> mouse) {
        this.backing = backing;
        // A pointer outside the zone gives 0. Inside, the local coordinate is measured from the
        // zone's pivot. With a left-edge pivot and a width of 200, x = 50 gives 1 - 0.25 = 0.75,
        // so the left edge maps to 1 and the right edge to 0. Other pivots shift this range.
        percentageInZone = mouse.map(m => {
          var localMouse = Vector2.zero;
          if (!RectangleContainsScreenPoint(backing.hoverZone, m.position, canvasCamera) ||
              !ScreenPointToLocalPointInRectangle(backing.hoverZone, m.position, canvasCamera, out localMouse))
            return 0f;

          return 1 - (backing.rotate90 ? localMouse.y / backing.hoverZone.rect.height : localMouse.x / backing.hoverZone.rect.width);
        });
      }

      void changeImageAlpha(float f) {
        // Unity's bool conversion skips the write when no image is assigned or it was destroyed.
        if (backing.image) backing.image.color = backing.image.color.withAlpha(f);
      }

      /// <summary>
      /// Writes each changed percentage as the image's alpha. The tracker is handed to subscribe
      /// along with the returned subscription.
      /// </summary>
      public ISubscription changeImageAlpha(IDisposableTracker tracker) =>
        percentageInZone.changedValues().subscribe(
          tracker, changeImageAlpha, "changeImageAlpha"
        );
    }

    [SerializeField]
    RectTransform hoverZone;

    [SerializeField]
    bool rotate90;

    public void OnDrawGizmosSelected() {
      var corners = new[] {Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero};
      hoverZone.GetWorldCorners(corners);
      // Index choices depend on rotate90, so the outline and arrow follow the axis that
      // percentageInZone measures along.
      var topLeft = rotate90 ? 3 : 0;
      var bottomLeft = rotate90 ? 0 : 1;
      var topRight = rotate90 ? 1 : 2;
      var bottomRight = rotate90 ? 2 : 3;
      // The sphere marks the midpoint of one edge, and the ray runs from it to the opposite
      // corner. The sphere's radius is a tenth of the ray's length, scaled by the object's world x
      // scale.
      var center = (corners[topLeft] + corners[bottomLeft]) * .5f;
      var ray = corners[topRight] - corners[bottomLeft];
      Gizmos.DrawSphere(center, transform.lossyScale.x * ray.magnitude * 0.1f);
      Gizmos.DrawRay(center, ray);
      Gizmos.color = Color.blue;
      Gizmos.DrawLine(corners[topLeft], corners[bottomLeft]);
      Gizmos.DrawLine(corners[bottomLeft], corners[topRight]);
      Gizmos.DrawLine(corners[topRight], corners[bottomRight]);
      Gizmos.DrawLine(corners[bottomRight], corners[topLeft]);
    }
  }
}
