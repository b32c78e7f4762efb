using UnityEngine.UI;

namespace com.beltelor.TLPLib.Components.ui {
  /// <summary>An Image that the project's own components subclass and colour.</summary>
  public class CustomImage : Image { }
}
