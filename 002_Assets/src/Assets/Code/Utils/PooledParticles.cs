/*
 * Plays a particle effect at a position by borrowing a pooled object, placing and optionally
 * rotating it, and then emitting either a fixed burst or the system's own playback. The object
 * goes back to the pool after duration seconds.
 */
using com.beltelor.TLPLib.Concurrent;
using Smooth.Dispose;
using UnityEngine;

namespace Assets.Code.Utils {
  public class PooledParticles : MonoBehaviour {
    [SerializeField] float duration = 1f;
    [SerializeField] int particlesToEmit;
    [SerializeField] bool rotateWithObject;

    public void emit(Vector3 position, Quaternion rotation) {
      var go = ParticlePool.borrow(this);
      go.value.transform.position = position;
      if (rotateWithObject) {
        go.value.transform.rotation = rotation;
      }
      var particleSystem = go.value.GetComponentInChildren<ParticleSystem>();
      // Zero particlesToEmit means play the system normally instead of a burst.
      if (particlesToEmit != 0) {
        particleSystem.Emit(particlesToEmit);
      }
      else {
        particleSystem.Play(true);
      }
      ASync.WithDelay(
        duration, () => go.Dispose(), go.value, TimeScale.Unity
      );
    }
  }
}
