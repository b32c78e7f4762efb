/*
 * Base for components that change particles inside a trigger. On each trigger callback it fetches
 * the particles matching eventType, passes each one to doEvent and writes the results back.
 * Particles are structs, so subclasses must return the modified copy.
 */
namespace Assets.MiniScripts.Util {
    using System.Collections.Generic;
    using com.beltelor.TLPLib.Components.Interfaces;
    using UnityEngine;

    [ExecuteInEditMode]
    [RequireComponent(typeof(ParticleSystem))]
    public abstract class OnParticleTriggerBase : MonoBehaviour, IMB_OnParticleTrigger {
        [SerializeField] private ParticleSystemTriggerEventType eventType;
        private ParticleSystem ps;

        private readonly List<ParticleSystem.Particle> particles = new List<ParticleSystem.Particle>();
        protected abstract ParticleSystem.Particle doEvent(ParticleSystem.Particle particle);

        public void OnParticleTrigger() {
            if (ps == null) ps = GetComponent<ParticleSystem>();

            // The shared list is refilled by each call before it is read.
            int numParticlesInside = ps.GetTriggerParticles(eventType, particles);
            for (int i = 0; i < numParticlesInside; i++) {
                particles[i] = doEvent(particles[i]);
            }
            ps.SetTriggerParticles(eventType, particles);
        }
    }
}
