using System.Collections.Generic;
using com.beltelor.TLPLib.Data;

namespace com.beltelor.TLPLib.Utilities {
  /// <summary>An object that checks itself when the object validator walks over it.</summary>
  public interface OnObjectValidate {
    /// <param name="containingComponent">The Unity object whose fields hold this one.</param>
    IEnumerable<ErrorMsg> onObjectValidate(UnityEngine.Object containingComponent);
  }
}
