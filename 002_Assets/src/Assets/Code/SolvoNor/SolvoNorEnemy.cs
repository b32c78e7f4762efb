using Assets.Code.Transformers;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.SolvoNor {
  public class SolvoNorEnemy : Target {
    [SerializeField] [NotNull] private Image healthBar;
    
    /// <summary>
    /// Declared with new, so it runs only when called through a SolvoNorEnemy reference, not
    /// through Target.
    /// </summary>
    public new void hit(float damage) {
      base.hit(damage);
      // Fill is the remaining health fraction, e.g. 25 of 100 hit points gives 0.25.
      healthBar.fillAmount = (currentHealth / hitPoints);
    }
  }
}
