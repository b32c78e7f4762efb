using UnityEngine.UI;

namespace com.beltelor.TLPLib.Components {
  /// <summary>
  /// A graphic that draws nothing but is hit by UI raycasts, so a transparent area receives
  /// clicks without an invisible image.
  /// </summary>
  public class InvisibleUIClickEventsReceiver : Graphic {
    protected override void OnPopulateMesh(VertexHelper vh) => vh.Clear();
  }
}
