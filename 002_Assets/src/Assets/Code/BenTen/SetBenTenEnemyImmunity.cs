/*
 * A code event that sets the chosen immunity type on a referenced enemy; the empty
 * AddComponentMenu path keeps it out of the component menu.
 */
using Assets.modules.code_events.Events;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.BenTen {
  [AddComponentMenu("")]
  public class SetBenTenEnemyImmunity : CodeEvent {
    [SerializeField] BenTenEnemy.ImmunityType immunity;
    [SerializeField, NotNull] BenTenEnemy enemy;
    public override void onEvent() => enemy.setImmunity(immunity);
  }
}
