/*
 * Toggles a star between two visuals, showing one and hiding the other.
 */
using UnityEngine;

namespace Assets.Code.Screens.Bindings {
  public class SmallStarBinding : MonoBehaviour {
    public GameObject activeGO;
    public GameObject inactiveGO;

    public void setActive(bool active) {
      activeGO.SetActive(active);
      inactiveGO.SetActive(!active);
    }
  }
}
