/*
 * Base for projectiles that damage one Target subtype on contact. Start listens for trigger
 * entries from Targetable-tagged colliders, looks up an Enemy in the collider's children and
 * enforces an optional cooldown. It then calls the subclass's hit and fires the configured hit
 * events.
 */
using Assets.Code.Transformers;
using Assets.modules.code_events.Events;
using Assets.Code.Utils;
using AdvancedInspector;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.dispose;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code {
  public abstract class ProjectileBase<Enemy> : MonoBehaviour, IMB_Start 
    where Enemy : Target {

    [SerializeField] [NotNull] TriggerEnter2D hitTriggerEnter;
    [SerializeField] protected uint damage;

    [SerializeField] [NotNull] [CreateDerived] CodeEvent[] onEnemyHit;
    [SerializeField] [NotNull] [CreateDerived] CodeEventGameObject[] onEnemyHitGameObject;

    [SerializeField] [NotNull] [Help(HelpType.Tooltip, "Blocks hits if cooldown is not passed yet.")]
    UnityOptionDuration cooldown;

    float prevHit = float.MinValue;

    public void Start() {
      hitTriggerEnter.triggerEnter
        .filter(c => c.CompareTag(unity_setting_handles.Tags.Targetable))
        .subscribe(gameObject.asDisposableTracker(), c => {
          foreach (var enemy in c.GetComponentInChildrenOption<Enemy>()) {
            var time = Time.time;
            // Starting prevHit at float.MinValue lets the first hit through; with a 0.5 s cooldown
            // and a hit at 2.0, contact at 2.3 is dropped and at 2.6 passes.
            if (cooldown.value.exists(cd => prevHit + cd.seconds > time)) return;
            prevHit = time;

            hit(enemy);

            onEnemyHit.invoke();
            onEnemyHitGameObject.invoke(c.gameObject);
          }
        });
    }

    protected abstract void hit(Enemy enemy);
  }
}
