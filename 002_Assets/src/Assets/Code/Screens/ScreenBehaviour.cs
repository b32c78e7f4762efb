/*
 * Abstract base for screen components, built on Unity's UIBehaviour.
 */
using UnityEngine.EventSystems;

namespace Assets.Code.Screens {
  public abstract class ScreenBehaviour : UIBehaviour {
    protected ScreenBehaviour() {}
  }
}
