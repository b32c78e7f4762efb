using UnityEngine;
using UnityEngine.UI;

namespace com.beltelor.TLPLib.Components.gradient {
  /// <summary>Colours the graphic on this object with a vertical gradient from bottomColor to topColor.</summary>
  [RequireComponent(typeof(Graphic))]
  public class GradientSimple : MonoBehaviour {
    public Color topColor = Color.white, bottomColor = Color.white;

    /// <summary>Makes the graphic rebuild with the current colours.</summary>
    public void setAllDirty() {
      var graphic = GetComponent<Graphic>();
      if (graphic) graphic.SetAllDirty();
    }
  }
}
