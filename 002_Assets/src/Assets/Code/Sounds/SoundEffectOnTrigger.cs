/*
 * Plays the inherited sound at a Body-layer collider's position when it enters this trigger.
 */
using Assets.modules.module_sounds;
using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Code.Sounds
{
    class SoundEffectOnTrigger : SoundEffectPlayer, IMB_OnTriggerEnter2D
    {
        public bool onlyOnce;
        private bool triggered;

        public void OnTriggerEnter2D(Collider2D collision)
        {
            // Set only by a Body-layer hit, so other layers never use up the single play.
            if (onlyOnce && triggered)
                return;

            if (collision.gameObject.layer == (int) unity_setting_handles.Layers.Body)
            {
                triggered = true;
                playAtPosition(collision.transform.position);
            }
        }
    }
}
