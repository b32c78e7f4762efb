using System.Collections.Generic;
using com.beltelor.TLPLib.Data;

namespace com.beltelor.TLPLib.Utilities {
  /// <summary>An object that checks itself when the object validator walks over it.</summary>
  public interface OnObjectValidate {
  }
}
