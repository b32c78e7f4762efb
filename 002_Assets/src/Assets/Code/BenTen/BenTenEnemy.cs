/*
 * Applies a hero's attack to an enemy target. hit chooses a resistance divisor by hero type, then
 * checks the attack kind against the current immunity. A blocked attack fires the onHitBlocked
 * events; any other attack passes scaled damage to the single-argument hit overload and refreshes
 * the health bar. setImmunity can switch immunity at runtime, which changes how later hits
 * resolve.
 */
using Assets.Code.Configuration;
using Assets.Code.Screens.PlayUI;
using Assets.Code.Transformers;
using Assets.modules.code_events.Events;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;

namespace Assets.Code.BenTen {
  public class BenTenEnemy : Target {
    /// <summary>
    /// Each resistance divides the damage from one hero type: the default of 1 leaves damage
    /// unchanged, values above 1 reduce it and values below 1 raise it.
    /// </summary>
    [SerializeField] [com.beltelor.TLPLib.validations.NonEmpty]
    private float resistanceFA = 1.0f;

    [SerializeField] [com.beltelor.TLPLib.validations.NonEmpty]
    private float resistanceHB = 1.0f;

    [SerializeField] [com.beltelor.TLPLib.validations.NonEmpty]
    private float resistanceCB = 1.0f;

    [SerializeField] [com.beltelor.TLPLib.validations.NonEmpty]
    private float resistanceDH = 1.0f;

    [SerializeField] [com.beltelor.TLPLib.validations.NonEmpty]
    private float resistanceXLR = 1.0f;
    
    public float resistanceFA_ => resistanceFA;
    public float resistanceHB_ => resistanceHB;
    public float resistanceCB_ => resistanceCB;
    public float resistanceDH_ => resistanceDH;
    public float resistanceXLR_ => resistanceXLR;
    

    [SerializeField] [NotNull] [AdvancedInspector.CreateDerived]
    private CodeEvent[] onHitBlocked = CodeEvent.empty;

    [SerializeField] [NotNull]
    private Image healthBar;

    [SerializeField] private ImmunityType immunity;

    [System.Serializable]
    public enum AttackType : byte { Ranged, Melee }
    /// <summary>
    /// None blocks no attacks, Both blocks every attack, and Ranged or Melee block only the
    /// matching AttackType.
    /// </summary>
    public enum ImmunityType : byte { None, Ranged, Melee, Both }

    public void hit(
      uint damage, HeroDamageMultiplier damageMultiplier, 
      BenTenPlayUI.HeroType heroType, AttackType attackType
    ) {
      // Immunity is checked before any damage is applied, so a blocked hit leaves both health and
      // the health bar unchanged.
      void hitWithResistance(float resistance) {
        if (
          immunity == ImmunityType.Both
          || (attackType == AttackType.Melee && immunity == ImmunityType.Melee)
          || (attackType == AttackType.Ranged && immunity == ImmunityType.Ranged)
        ) {
          onHitBlocked.invoke();
          return;
        }
        
        // For example, damage 10 with a multiplier value of 2 against resistance 4 passes 10 * 2 /
        // 4 = 5 on.
        hit(damage * damageMultiplier.value / resistance);
        // The fill shows remaining health as a fraction of the maximum, so it runs from full at
        // spawn toward empty.
        healthBar.fillAmount = currentHealth / hitPoints;
      }

      // ReSharper disable once SwitchStatementMissingSomeCases
      // ReSharper disable once SwitchStatementHandlesSomeKnownEnumValuesWithDefault
      switch (heroType) {
        case BenTenPlayUI.HeroType.FourArms:
          hitWithResistance(resistanceFA);
          break;
        case BenTenPlayUI.HeroType.HeatBlast:
          hitWithResistance(resistanceHB);
          break;
        case BenTenPlayUI.HeroType.CannonBolt:
          hitWithResistance(resistanceCB);
          break;
        case BenTenPlayUI.HeroType.DiamondHead:
          hitWithResistance(resistanceDH);
          break;
        case BenTenPlayUI.HeroType.XLR8:
          hitWithResistance(resistanceXLR);
          break;
        // A hero type with no case here throws, so a new hero needs its own resistance field and
        // case.
        default: throw new System.ArgumentOutOfRangeException(nameof(heroType), heroType, null);
      }
    }
    
    public void setImmunity(ImmunityType immunity) {
      this.immunity = immunity;
    }
  }
}
