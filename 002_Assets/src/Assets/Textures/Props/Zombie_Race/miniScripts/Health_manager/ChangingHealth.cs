/*
 * Changes the shared HealthManager.cur health by hpToChange when an object on a masked layer
 * collides with this one. The cooldown lives in static fields, so every ChangingHealth and every
 * ChangingHealthTrigger share one timer. A negative change also raises the hit flag, which Health
 * reads.
 */
using Assets.Code.Cars;
using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Textures.Props.Zombie_Race.miniScripts.Health_manager
{
    class ChangingHealth : MonoBehaviour, IMB_OnCollisionEnter2D
    {
        /// <summary>
        /// Static end time of the cooldown, shared by all instances and read by
        /// ChangingHealthTrigger.
        /// </summary>
        [HideInInspector] public static float savedTime = 0;
        [HideInInspector] public static float delay = 1.5f;

        public LayerMask layerMask = 0;
        public int hpToChange = 1;
        public float Delay = 1.5f;

        public void OnCollisionEnter2D(Collision2D collision) {
            var layer = collision.gameObject.layer;
            if ((1 << layer & layerMask) == 0) return;
            if (savedTime > Time.time) return;

            // Copies this instance's Delay into the static delay, which ChangingHealthTrigger then
            // uses for its own cooldowns.
            delay = Delay;
            // The cooldown starts before the HealthManager null check, so a hit with no manager
            // still blocks others for delay seconds.
            savedTime = Time.time + delay;

            if (HealthManager.cur == null) return;

            HealthManager.cur.health += hpToChange;

            // Only a negative change counts as a hit; healing or zero returns here.
            if (hpToChange >= 0) return;
            HealthManager.cur.hit = true;
        }
    }
}
