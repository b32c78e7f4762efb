/*
 * A hittable object with health. Start fills currentHealth from hitPoints. Each hit subtracts
 * damage until health falls to EPS or below, which completes the dead future once and fires
 * onDestroy. Health events get the current value after every hit.
 */
using Assets.modules.code_events.Events;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using JetBrains.Annotations;
using UnityEngine;
using static com.beltelor.TLPLib.Functional.F;

namespace Assets.Code.Transformers {

  public class Target : MonoBehaviour, IMB_Start {
    /// <summary>
    /// Tolerance for float rounding, so three hits of 1/3 still kill a 1 hit-point target.
    /// </summary>
    const float EPS = 1e-5f;

    protected float currentHealth { get; private set; }

    readonly Promise<Unit> _dead;

    [HideInInspector]
    public Future<Unit> dead;

    [SerializeField]
    protected int hitPoints = 1;

    [SerializeField]
    bool callOnHitEvenIfDead = true;

    [SerializeField, NotNull, AdvancedInspector.CreateDerived]
    CodeEvent[] onHit = CodeEvent.empty;

    [SerializeField, NotNull, AdvancedInspector.CreateDerived]
    CodeEvent[] onDestroy = CodeEvent.empty;

    [SerializeField, NotNull]
    HealthEvent[] healthEvents = emptyArray<HealthEvent>();

    protected Target() {
      // Created in the constructor, so listeners can subscribe before Start.
      dead = Future<Unit>.async(out _dead);
    }

    /// <summary>
    /// Must run before any hit: until it runs, currentHealth is 0, so the first hit kills.
    /// </summary>
    public void Start() {
      currentHealth = hitPoints;
    }

    [PublicAPI]
    public void hit() {
      hit(1);
    }

    [PublicAPI]
    public void hit(float damage) {
      // When set, onHit fires on every hit, including hits after death.
      if (callOnHitEvenIfDead)
        onHit.invoke();

      // After death, health no longer changes and onDestroy cannot fire again.
      if (!dead.isCompleted) {
        currentHealth -= damage;

        if (!callOnHitEvenIfDead)
          onHit.invoke();
        if (currentHealth <= EPS) {
          _dead.complete(unit);
          onDestroy.invoke();
        }
      }

      // Runs after death too, passing the final health.
      foreach (var he in healthEvents) {
        he.tryInvoke(currentHealth);
      }
    }

    public int hitPoints_ { get { return hitPoints; } }
  }
}
