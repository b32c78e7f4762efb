using JetBrains.Annotations;
using UnityEngine;

namespace com.beltelor.ObroVia {
  /// <summary>
  /// The overlay that stops UI input while an ad network asks for it (see ObroVia.disableUIInput);
  /// loaded from Resources as "ObroVia BlockUI".
  /// </summary>
  public class ObroViaBlockUI : MonoBehaviour {
#pragma warning disable 649
    [SerializeField, NotNull] RectTransform _spinner;
#pragma warning restore 649

    public RectTransform spinner => _spinner;
  }
}
