/*
 * Trigger handler that overwrites each matching particle's remaining lifetime with the configured
 * value.
 */
namespace Assets.MiniScripts.Util {
    using UnityEngine;

    class OnParticleTriggerChangeLifetime : OnParticleTriggerBase {
        
        [SerializeField] private float remainingLifetime;

        protected override ParticleSystem.Particle doEvent(ParticleSystem.Particle p) {

            p.remainingLifetime = remainingLifetime;
            return p;

        }
    }
}
