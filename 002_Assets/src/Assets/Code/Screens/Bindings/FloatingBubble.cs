using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Code.Screens.Bindings {
  /// <summary>A clickable bubble that bobs up and down where it was put.</summary>
  public class FloatingBubble : MonoBehaviour, IMB_Start, IMB_Update {
    [SerializeField] float amplitude = 10, periodSeconds = 2;

    Vector3 start;

    public void Start() => start = transform.localPosition;

    public void Update() {
      var offset = Mathf.Sin(Time.time * 2 * Mathf.PI / periodSeconds) * amplitude;
      transform.localPosition = start + new Vector3(0, offset, 0);
    }
  }
}
