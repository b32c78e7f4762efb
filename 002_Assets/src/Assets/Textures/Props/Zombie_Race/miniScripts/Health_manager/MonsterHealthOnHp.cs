/*
 * Runs its UnityEvent and code events the first time the sibling MonsterHealth's hp becomes
 * exactly hp, then stops listening. A threshold equal to the starting hp is logged as an error
 * with the object's path, and no subscription is made. The subscription is dropped in OnDestroy.
 */
namespace Assets.Textures.Props.Zombie_Race.miniScripts.Health_manager {
    using com.beltelor.TLPLib.Components.Interfaces;
    using com.beltelor.TLPLib.dispose;
    using com.beltelor.TLPLib.Logger;
    using com.beltelor.TLPLib.Reactive;
    using UnityEngine;
    using Assets.modules.code_events.Events;
    using NotNull = JetBrains.Annotations.NotNullAttribute;
    
    [RequireComponent(typeof(MonsterHealth))]
    internal class MonsterHealthOnHp : MonoBehaviour, IMB_Start, IMB_OnDestroy {
        
        [SerializeField] private int hp;
        [SerializeField] private UnityEngine.Events.UnityEvent onHp;
        [SerializeField, NotNull, AdvancedInspector.CreateDerived] private CodeEvent[] codeEvents = CodeEvent.empty;
        
        private ISubscription subscription = Subscription.empty;

        public void Start() {
            var monHealth = gameObject.GetComponent<MonsterHealth>();
            if (monHealth.startingHp == hp) {
                ILogExts.error(Log.d,
                    "\"Monster Health On Hp -> Hp\" can't be equal to \"Monster Health -> Starting Hp\" on object: "
                    + GetRecursiveName(gameObject));
                return;
            }

            // The lambda's hp is the emitted value and this.hp is the field. Only an exact match
            // passes. Example: a threshold of 1 fires when health goes from 2 to 1.
            subscription = monHealth.hp.filter(hp => hp == this.hp)
                .subscribeForOneEvent(NoOpDisposableTracker.instance, _ => {
                    codeEvents.invoke();
                    onHp.Invoke();
                });
        }
        
        public void OnDestroy() {
            subscription.unsubscribe();
        }

        private string GetRecursiveName(GameObject go) {
            // Builds a path such as "child <- parent <- root" for the error message.
            return go.name + (go.transform.parent != null ? " <- " + GetRecursiveName(go.transform.parent.gameObject) : "");
        }
    }
}
