using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Cars {
  /// <summary>The picture of one of a car's wheels; it is shown or hidden with the wheel.</summary>
  public class WheelSprite : MonoBehaviour {
    [SerializeField, NotNull] SpriteRenderer _renderer;

    public void setEnabled(bool enabled) => _renderer.enabled = enabled;
  }
}
