/*
 * Trigger-based counterpart of ChangingHealth. It changes HealthManager.cur health on entry from a
 * masked layer, sharing ChangingHealth's static cooldown and using whatever delay a ChangingHealth
 * last wrote.
 */
using Assets.Code.Cars;
using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Textures.Props.Zombie_Race.miniScripts.Health_manager
{
    class ChangingHealthTrigger : MonoBehaviour, IMB_OnTriggerEnter2D
    {

        /// <summary>
        /// -1 sets every bit, so by default all layers match.
        /// </summary>
        public LayerMask layerMask = -1;
        public int hpToChange = 1;

        public void OnTriggerEnter2D(Collider2D collision) {
            var layer = collision.gameObject.layer;
            if ((1 << layer & layerMask) == 0) return;
            if (ChangingHealth.savedTime > Time.time) return;

            // Extends the shared cooldown, which also blocks collision-based ChangingHealth
            // components until it ends.
            ChangingHealth.savedTime = Time.time + ChangingHealth.delay;

            if (HealthManager.cur == null) return;

            HealthManager.cur.health += hpToChange;

            if (hpToChange >= 0) return;
            HealthManager.cur.hit = true;
        }
    }
}
