/*
 * Each time it is enabled, starts the optional particle effect and hides the optional renderer 0.1
 * seconds later.
 */
using com.beltelor.TLPLib.Concurrent;
using UnityEngine;

namespace Assets.Code.Utils {
public class ExplosiveBarrel : MonoBehaviour {
  public Renderer renderer;
  public ParticleSystem particles;

  public void OnEnable() {
    if (particles != null) particles.Play();
    ASync.WithDelay(.1f, () => {
      if (renderer != null) renderer.enabled = false;
    });
  }
}
}
