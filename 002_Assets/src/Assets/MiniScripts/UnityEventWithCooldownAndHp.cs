/*
 * Code event that invokes a UnityEvent at most once per cooldown. It reads the play screen's
 * current health and skips the invoke when that health equals any value in notOnHp. When no level
 * init or health is available, the loop body does not run.
 */
namespace Assets.MiniScripts {
    using static Code.Screens.PlayScreen;
    using com.beltelor.TLPLib.Concurrent;
    using UnityEngine;
    using Assets.modules.code_events.Events;
    using static Code.Screens.PlayScreen.Init;
    using NotNull = JetBrains.Annotations.NotNullAttribute;

    [AddComponentMenu("")]
    public class UnityEventWithCooldownAndHp : CodeEvent {
        [SerializeField] private float cooldownSeconds = 1.5f;
        [SerializeField] private TimeScale timeScale = TimeScale.Unity;
        [SerializeField] private int[] notOnHp;
        [SerializeField, NotNull] private UnityEngine.Events.UnityEvent evt;

        private float _savedTime;

        public override void onEvent() {
            foreach (var health in
                instance.flatMap(levelInit => levelInit.healthOpt.map(healthManager => healthManager.currentHealth.value))) {
                // The cooldown restarts even when the invoke is blocked. Example: with 1.5 s, a
                // call at 10.0 blocks every call until 11.5.
                if (timeScale.now() >= _savedTime + cooldownSeconds) {
                    _savedTime = timeScale.now();
                    var blocked = false;
                    foreach (var hp in notOnHp) {
                        if (health == hp)
                            blocked = true;
                    }
                    if (!blocked)
                        evt.Invoke();
                }
            }
        }
    }
}
