using UnityEngine;

namespace com.beltelor.TLPLib.Components.animations {
  /// <summary>Pulses the scale along a sine wave while enabled; disabling brings the scale back.</summary>
  public class SinusoidScale : MonoBehaviour {
    [SerializeField] float _amplitude = .05f, _periodSeconds = 1;

    Vector3 baseScale;
    float startTime;

    public void OnEnable() {
      baseScale = transform.localScale;
      startTime = Time.time;
    }

    public void Update() {
      var t = (Time.time - startTime) / Mathf.Max(_periodSeconds, 0.0001f);
      transform.localScale = baseScale * (1 + _amplitude * Mathf.Sin(t * 2 * Mathf.PI));
    }

    public void OnDisable() => transform.localScale = baseScale;
  }
}
