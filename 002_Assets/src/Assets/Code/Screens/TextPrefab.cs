using System;
using com.beltelor.TLPLib.Data;
using UnityEngine.UI;

namespace Assets.Code.Screens {
  /// <summary>A text prefab set up in the editor.</summary>
  [Serializable] public class TextPrefab : TagPrefab<Text> {}
}
