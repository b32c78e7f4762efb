/*
 * Recolors the Text whenever the Toggle's value changes: textColorOn when on, textColorOff when
 * off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Utils {
  [RequireComponent(typeof(Toggle))]
  public class ToggleController : MonoBehaviour {
    [SerializeField] private Color textColorOn;
    [SerializeField] private Color textColorOff;
    [SerializeField] private Text text;
    [SerializeField] private Toggle toggle;

    void Start() {
      // The listener fires only on changes, so the text keeps its authored color until the first
      // toggle.
      toggle.onValueChanged.AddListener(setToggleTextColor);
    }

    private void setToggleTextColor(bool isOn) {
      text.color = isOn ? textColorOn : textColorOff;
    }
  }
}
