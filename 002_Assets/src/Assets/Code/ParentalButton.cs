/*
 * Holds a reference to a UI Text label for other components.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code {
  public class ParentalButton : MonoBehaviour {
    public Text label;
  }
}
