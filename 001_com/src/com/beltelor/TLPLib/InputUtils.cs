using UnityEngine;

namespace com.beltelor.TLPLib {
  public static class InputUtils {
    /// <summary>The mouse, or the first touch, which Unity reports as the mouse.</summary>
    public static class Pointer {
      /// <summary>Pressed down in this frame.</summary>
      public static bool isDown => Input.GetMouseButtonDown(0);
    }
  }
}
