/*
 * Owns the player's health in HealthManager.cur. Awake creates the manager or resets its health to
 * hp, and FixedUpdate consumes the hit flag set by damage sources. FixedUpdate also caps health at
 * the starting value and fires the death event once. onRevive restores health and re-arms the
 * death event.
 */
using Assets.Code.Cars;
using Assets.Code.Cars.events;
using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Textures.Props.Zombie_Race.miniScripts.Health_manager
{
    public class Health : MonoBehaviour, IMB_Awake, IMB_FixedUpdate, Assets.Code.Cars.events.IOnCarRevive
    {
        public int hp;
        public UnityEvent eventOnHpLoss;
        public UnityEvent eventToDie;
        int maxHp;

        /// <summary>
        /// Latches after death so eventToDie fires once until onRevive clears it.
        /// </summary>
        bool triggered;

        public void Awake() {
            if (HealthManager.cur == null) {
                HealthManager.Init(hp);
            } else {
                HealthManager.cur.health = hp;
            }

            maxHp = hp;
        }

        public void FixedUpdate() {
            if (HealthManager.cur.hit) {
                eventOnHpLoss.Invoke();
                HealthManager.cur.hit = false;
            }

            // Caps healing at the hp value seen in Awake; with maxHp 5 and health 7, health
            // becomes 5.
            if (HealthManager.cur.health > maxHp) {
                HealthManager.cur.health = maxHp;
            }

            // After death, hit events and the cap still run, but the death check does not.
            if (triggered) return;

            if (HealthManager.cur.health <= 0) {
                eventToDie.Invoke();
                triggered = true;
            }
        }

        public void onRevive() {
            HealthManager.cur.hit = false;
            HealthManager.cur.health = hp;
            triggered = false;
        }
    }
}
