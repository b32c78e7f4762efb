// Stand-in for the Unity engine: RectTransformUtility, mapping screen points onto UI rects. A screen
// point is cast along the camera's view (or, with no camera, straight into a screen-space canvas)
// onto the rect's plane.
namespace UnityEngine {
  public static class RectTransformUtility {
    public static bool ScreenPointToLocalPointInRectangle(
      RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint
    ) {
      localPoint = Vector2.zero;
      Vector3 origin, direction;
      if (cam == null) {
        origin = new Vector3(screenPoint.x, screenPoint.y, 0);
        direction = Vector3.forward;
      }
      else if (cam.orthographic) {
        origin = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0));
        direction = cam.transform.forward;
      }
      else {
        origin = cam.transform.position;
        direction = (cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 1)) - origin).normalized;
      }
      var normal = rect.forward;
      var along = Vector3.Dot(direction, normal);
      if (Mathf.Abs(along) < 1e-6f) return false;
      var hit = origin + direction * (Vector3.Dot(rect.position - origin, normal) / along);
      localPoint = rect.InverseTransformPoint(hit);
      return true;
    }

    public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) =>
      ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var local) && rect.rect.Contains(local);
  }
}
