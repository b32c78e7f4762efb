/*
 * Exposes a public particle system reference, assignable in the Inspector.
 */
using UnityEngine;

namespace Assets.MiniScripts.Util {
  class DragonCarPrototypeBindings : MonoBehaviour {
    public ParticleSystem prefireParticles;
  }
}
