  /*
   * Adds each black hole to a shared static tracker when it is enabled and removes it when it is
   * disabled, so the tracker lists active instances.
   */
  using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Data;
using UnityEngine;

namespace Code.Blocks {
  public class BlackHole : MonoBehaviour, IMB_OnEnable, IMB_OnDisable {
    public static readonly ActiveInstanceTracker<BlackHole> instances = new ActiveInstanceTracker<BlackHole>();
    
    public void OnEnable() {
      instances.onEnable(this);
    }

    public void OnDisable() {
      instances.onDisable(this);
    }
  }
}
