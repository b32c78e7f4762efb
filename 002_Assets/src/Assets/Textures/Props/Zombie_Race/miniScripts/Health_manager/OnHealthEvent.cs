namespace Assets.Textures.Props.Zombie_Race.miniScripts.Health_manager {
    using com.beltelor.TLPLib.Components.Interfaces;
    using com.beltelor.TLPLib.Logger;
    using UnityEngine;
    using Object = UnityEngine.Object;

    /// <summary>
    /// Invoke event when player hp reach this value
    /// </summary>
    internal class OnHealthEvent : MonoBehaviour, IMB_FixedUpdate {
        
        /// <summary>
        /// Hp value wchich trigger event
        /// </summary>
        public int hp;
        
        /// <summary>
        /// Event invoked when hp reach this hp (hp variable above)
        /// </summary>
        public UnityEngine.Events.UnityEvent evt;

        private bool triggered;

        /// <summary>
        /// HealthManager.cur is polled every physics step. The event fires once on reaching hp and
        /// is re-armed as soon as health moves away from it.
        /// </summary>
        public void FixedUpdate() {
            if (HealthManager.cur.health != hp) {
                triggered = false;
                return;
            }

            if (triggered) return;

            evt.Invoke();
            triggered = true;
        }
    }
}
