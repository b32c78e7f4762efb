/*
 * Trigger handler that moves each matching particle toward moveTo's local position by at most
 * speed times the frame time per callback.
 */
namespace Assets.MiniScripts.Util {
    using UnityEngine;

    class OnParticleTriggerMoveTo : OnParticleTriggerBase {
        [SerializeField] private Transform moveTo;
        [SerializeField] private float speed;

        protected override ParticleSystem.Particle doEvent(ParticleSystem.Particle particle) {
            particle.position = Vector3.MoveTowards(particle.position, moveTo.localPosition, speed * Time.deltaTime);
            return particle;
        }
    }
}
