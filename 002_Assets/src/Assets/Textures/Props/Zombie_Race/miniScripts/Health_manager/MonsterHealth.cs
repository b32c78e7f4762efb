/*
 * Counts a monster's hit points in a reactive value that other components observe. It loses one
 * point per accepted hit from a 2D collision or trigger with an object on layerMask, and also with
 * tag tagMask if alsoUseTags is set. Hits are ignored while the component is disabled or within
 * delayBeetwenHits of the last accepted hit. Death events and the optional delayed destruction
 * fire once, the first time hp reaches zero or below. Every other accepted hit fires the damage
 * events.
 */
namespace Assets.Textures.Props.Zombie_Race.miniScripts.Health_manager {
    using AdvancedInspector;
    using com.beltelor.TLPLib.Components.Interfaces;
    using com.beltelor.TLPLib.Data;
    using com.beltelor.TLPLib.Reactive;
    using UnityEngine;
    using Assets.modules.code_events.Events;
    using NotNull = JetBrains.Annotations.NotNullAttribute;
    
    internal class MonsterHealth : MonoBehaviour, IMB_OnCollisionEnter2D, IMB_OnTriggerEnter2D, IMB_Awake, IMB_OnEnable {
        [SerializeField, UnityEngine.Serialization.FormerlySerializedAs("hp")]
        public int startingHp = 3;
        public LayerMask layerMask;
        public bool alsoUseTags;
        [SerializeField] private bool destroyAfterDeath;
        [SerializeField] private float destroyAfter;
       
        public float delayBeetwenHits = 0.5f;
        
        [AdvancedInspector.TextField(AdvancedInspector.TextFieldType.Tag)]
        public string tagMask = unity_setting_handles.Tags.Untagged;
        public UnityEngine.Events.UnityEvent onTakeDamage;
        public UnityEngine.Events.UnityEvent onDeath;
        
        [SerializeField, NotNull, AdvancedInspector.CreateDerived]
        private CodeEvent[] onTakeDamageEvent = CodeEvent.empty;
        [SerializeField, NotNull, AdvancedInspector.CreateDerived]
        private CodeEvent[] onDeathEvent = CodeEvent.empty;
        
        private float savedTime;
        private bool deathTriggered;
        
        private IRxRef<int> _hp;
        [AdvancedInspector.Inspect, AdvancedInspector.ReadOnly, AdvancedInspector.Expandable(false)]
        public IRxVal<int> hp { get { return _hp; } }

        public void Awake() {
            // hp is created here, so it is null before Awake. Readers in this document subscribe
            // in Start or poll in FixedUpdate, both of which run after every Awake.
            _hp = RxRef.a(startingHp);
        }

        public void OnCollisionEnter2D(Collision2D collision) {
            if (CheckLayers(collision.gameObject) && enabled)
                DealDamage();
        }

        public void OnTriggerEnter2D(Collider2D collision) {
            if (CheckLayers(collision.gameObject) && enabled)
                DealDamage();
        }

        private bool CheckLayers(GameObject collisionGameObject) {
            // Example: layer 8 gives bit 256, and the hit counts only if that bit is set in
            // layerMask.
            var bitMask = 1 << collisionGameObject.layer;
            if ((bitMask & layerMask.value) == 0)
                return false;

            if (alsoUseTags && collisionGameObject.tag != tagMask)
                return false;
            return true;
        }

        public void DealDamage() {
            // savedTime stores when the next hit is allowed. Example: with 0.5, a hit at t=2.0
            // blocks further hits until after 2.5.
            if (savedTime >= Time.time) return;
            savedTime = Time.time + delayBeetwenHits;

            _hp.value = _hp.value - 1;

            if (hp.value <= 0) {
                if (!deathTriggered) {
                    onDeath.Invoke();
                    onDeathEvent.invoke();
                    if(destroyAfterDeath)
                        Destroy(gameObject, destroyAfter);
                    
                }
                // Once this is set, further hits keep lowering hp but fire no events.
                deathTriggered = true;
            }
            else {
                onTakeDamage.Invoke();
                onTakeDamageEvent.invoke();
            }
        }

        public void OnEnable() {
        }
    }
}
