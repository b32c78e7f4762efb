/*
 * Moves a serialized offerwall button between two serialized RectTransform anchors.
 */
using UnityEngine;

namespace Assets.Code {
  public class OfferwallButtonPositions : MonoBehaviour {
    [SerializeField] RectTransform _normalPosition, _playScreenPosition;
    [SerializeField] OfferwallButton _button;
    
    public RectTransform normalPosition { get { return _normalPosition; } }
    public RectTransform playScreenPosition { get { return _playScreenPosition; } }
    public OfferwallButton button { get { return _button; } }

    public void setPosition(bool inPlayScreen) {
      // Passing false keeps the button's local position, anchors and scale, so it takes its place
      // relative to the new parent.
      button.transform.SetParent(inPlayScreen ? playScreenPosition : normalPosition, false);
    }
  }
}
