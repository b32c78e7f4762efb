/*
 * Trigger handler that sets the start colour of each matching particle to color.
 */
using UnityEngine;

namespace Assets.MiniScripts.Util {
    class OnParticleTriggerChangeColor : OnParticleTriggerBase {

        [SerializeField] private Color color;

        protected override ParticleSystem.Particle doEvent(ParticleSystem.Particle p) {

            p.startColor = color;
            return p;

        }
    }
}
