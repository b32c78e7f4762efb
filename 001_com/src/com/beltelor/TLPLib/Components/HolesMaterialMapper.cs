using UnityEngine;
using UnityEngine.UI;

namespace com.beltelor.TLPLib.Components {
  /// <summary>
  /// Cuts two holes into an overlay (a tutorial tint): each frame it hands the positions of the
  /// two hole transforms to the overlay's material.
  /// </summary>
  public class HolesMaterialMapper : MonoBehaviour {
    [SerializeField] Graphic _overlay;
    [SerializeField] Transform _firstHolePos, _secondHolePos;

    public Transform firstHolePos => _firstHolePos;
    public Transform secondHolePos => _secondHolePos;

    public void LateUpdate() {
      if (!_overlay || !_overlay.material) return;
      _overlay.material.SetVector("_FirstHolePos", _firstHolePos.position);
      _overlay.material.SetVector("_SecondHolePos", _secondHolePos.position);
    }
  }
}
