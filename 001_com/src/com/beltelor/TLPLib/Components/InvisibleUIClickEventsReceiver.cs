using UnityEngine;
using UnityEngine.UI;

namespace com.beltelor.TLPLib.Components {
  /// <summary>
  /// A graphic that shows nothing (it is fully transparent) but is hit by UI raycasts, so a
  /// transparent area receives clicks.
  /// </summary>
  public class InvisibleUIClickEventsReceiver : Graphic {
    public override Color color { get => Color.clear; set { } }
    public bool raycastTarget { get => true; set { } }
  }
}
