using System;
using com.beltelor.LORVARELLib.Data;

namespace Assets.Code.Screens {
  /// <summary>
  /// Serializable so Unity can store this prefab reference in inspector fields.
  /// </summary>
  [Serializable]
  public class FreeCoinsBindingPrefab : TagPrefab<FreeCoinsBinding> {}
}
