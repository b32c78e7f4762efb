/*
 * Sets up the hero car and Ben's character for play. Init instantiates the car prefab beside a
 * given car, moves this binding under the car body, and holds the selected hero in a reactive
 * value. Callers toggle visibility with enable, disable and enableBen, and swap heroes with
 * setHero, which disposes and destroys the previous hero first.
 */
using System;
using AdvancedInspector;
using Assets.Code.Cars;
using Assets.Code.Cars.Projectiles;
using Assets.Code.Configuration;
using static Assets.Code.Screens.PlayScreen;
using static Assets.Code.Screens.PlayScreen.Init.LevelInit;
using Assets.Code.Utils;
using Assets.modules.code_events;
using Assets.modules.code_events.Events;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Utilities;
using com.beltelor.TLPLib.validations;
using Spine.Unity;
using JetBrains.Annotations;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Code.BenTen {
  public class BenTenBinding : MonoBehaviour {
    [SerializeField, NotNull] private Transform _nonSeekingDirection;
    public Transform nonSeekingDirection => _nonSeekingDirection;
    [SerializeField, NotNull] private Rigidbody2D _colliderTargetArea;
    public Rigidbody2D colliderTargetArea => _colliderTargetArea;
    [SerializeField, NotNull] private BenTenHeroCar _carPrefab;
    [SerializeField, NotNull] private SkeletonAnimation _benAnimation;
    public SkeletonAnimation benAnimation => _benAnimation;
    /// <summary>
    /// Must name a non-empty animation from _benAnimation's data; enableBen plays it.
    /// </summary>
    [SerializeField, NotNull, SpineAnimation(dataField: "_benAnimation"), NonEmpty] 
    private string _benWalkAnimation;
    [SerializeField] private Duration _chooseHeroScreenPopDelay;
    public Duration chooseHeroScreenPopDelay => _chooseHeroScreenPopDelay;
    [SerializeField] private Duration _onHeroChosenDelay;
    public Duration onHeroChosenDelay => _onHeroChosenDelay;
    [SerializeField, NotNull, CreateDerived] private CodeEvent[] _onHeroWalked;
    public CodeEvent[] onHeroWalked => _onHeroWalked;
    [SerializeField, NotNull, CreateDerived] private CodeEvent[] _onHeroChosen;
    public CodeEvent[] onHeroChosen => _onHeroChosen;
    [SerializeField, NotNull] private Transform _heroParent;

    public class Init {
      public readonly BenTenBinding backing;
      public readonly BenTenHeroCar heroCar;
      readonly Action onEnemyMeleeHit;
      readonly IRxVal<bool> currentlyAttacking;
      readonly HealthManager healthManager;
      public IRxVal<Option<BenTenHero.Init>> currentHero => _currentHero;
      /// <summary>
      /// Stays none until the first setHero call.
      /// </summary>
      readonly IRxRef<Option<BenTenHero.Init>> _currentHero = RxRef.a(F.none<BenTenHero.Init>());

      public Init(BenTenBinding backing, Transform car, Action onEnemyMeleeHit, IRxVal<bool> currentlyAttacking, HealthManager healthManager) {
        this.backing = backing;
        this.onEnemyMeleeHit = onEnemyMeleeHit;
        this.currentlyAttacking = currentlyAttacking;
        this.healthManager = healthManager;
        // Cloned under the given car's parent and placed at its position, then kept inactive until
        // enable is called.
        heroCar = Object.Instantiate(backing._carPrefab, car.parent);
        heroCar.transform.position = car.position;
        heroCar.gameObject.SetActive(false);

        var tr = backing.transform;
        // Parenting the binding to the car body at its local origin makes Ben and the hero follow
        // the body as it moves.
        tr.SetParent(heroCar.body.transform);
        tr.localPosition = Vector3.zero;

        heroCar.init(isBen: true, currentlyAttacking: currentlyAttacking);
      }

      public void setPosition(Vector2 carBodyPosition) {
        heroCar.body.transform.position = carBodyPosition;
      }

      public void enable() {
        heroCar.gameObject.SetActive(true);
        backing.gameObject.SetActive(true);
      }

      /// <summary>
      /// Also hides Ben's animation, so a later enable shows only the car until enableBen or a hero
      /// is set.
      /// </summary>
      public void disable() {
        heroCar.gameObject.SetActive(false);
        backing.gameObject.SetActive(false);
        backing._benAnimation.gameObject.SetActive(false);
      }

      /// <summary>
      /// Only hides the current hero's object; the hero stays in _currentHero undisposed, so it can
      /// be shown again or replaced by setHero.
      /// </summary>
      public void enableBen() {
        backing._benAnimation.gameObject.SetActive(true);
        backing._benAnimation.AnimationName = backing._benWalkAnimation;
        foreach (var h in _currentHero.value) {
          h.backing.gameObject.SetActive(false);
        }
      }

      public BenTenHero.Init setHero(BenTenHeroPrefab selectedHero, HeroDamageMultiplier damageMultiplier) {
        // The old hero is disposed before its object is destroyed, which releases its
        // subscriptions before its components go away.
        foreach (var h in _currentHero.value) {
          h.Dispose();
          Object.Destroy(h.backing.gameObject);
        }

        backing._benAnimation.gameObject.SetActive(false);
        var hero = new BenTenHero.Init(
          selectedHero.prefab.clone(parent: backing._heroParent),
          onEnemyMeleeHit, currentlyAttacking, healthManager,
          damageMultiplier
        );
        // Observers of currentHero receive the new hero as soon as it is stored.
        _currentHero.value = hero.some();
        return hero;
      }
    }
  }
}
