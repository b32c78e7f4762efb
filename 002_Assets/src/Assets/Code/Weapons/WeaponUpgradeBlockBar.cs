/*
 * Adapts the library block bar to weapon upgrades. It is driven by a reactive RefreshData that
 * holds how many elements are lit and the colors for lit and unlit elements. RefreshData is a
 * value type with field-wise equality and hashing. Init gives the base Init a coloring callback
 * and updates the enabled count on every emission.
 */
using System;
using com.beltelor.TLPLib.Components.BlockBar;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Reactive;

namespace Assets.Code.Weapons
  {
  public class WeaponUpgradeBlockBar : BlockBar<WeaponBarElement>
    {
    public struct RefreshData : IEquatable<RefreshData>
      {
      public readonly int activeElements;
      public readonly WeaponBarElement.BarColor active;
      public readonly WeaponBarElement.BarColor inactive;

      public RefreshData(int activeElements, WeaponBarElement.BarColor active, WeaponBarElement.BarColor inactive)
        {
        this.activeElements = activeElements;
        this.active = active;
        this.inactive = inactive;
        }

      public override string ToString() =>
        $"RefreshData(activeElements: {activeElements}, " +
        $"active: {active}, inactive: {inactive})";

      #region Equals

      /// <summary>
      /// Uses the multiply-by-397-and-xor pattern over the three fields. unchecked lets the
      /// arithmetic overflow wrap instead of throwing.
      /// </summary>
      public override int GetHashCode() => 
        unchecked(
          ((((0 * 397) ^ activeElements) * 397 ^ 
          active.GetHashCode()) * 397) ^ inactive.GetHashCode()
        );

      public bool Equals(RefreshData other) =>
        activeElements == other.activeElements && 
        active.Equals(other.active) && inactive.Equals(other.inactive);

      public override bool Equals(object obj) =>
        obj is RefreshData && Equals((RefreshData) obj);

      public static bool operator ==(RefreshData left, RefreshData right) => left.Equals(right);

      public static bool operator !=(RefreshData left, RefreshData right) => !left.Equals(right);
      #endregion
      }

    public class Init : BlockBar<WeaponBarElement>.Init
      {
      public Init(WeaponUpgradeBlockBar backing, IRxVal<RefreshData> refresh) 
        : base(backing, (el, active) => 
          el.setColor(active ? refresh.value.active : refresh.value.inactive)
          )
        {
        // The subscription uses a tracker that never disposes, so disposing this Init does not end
        // it.
        refresh.subscribe(NeverDisposeDisposableTracker.instance, r => setEnabledCount(r.activeElements));
        }
      }
    }
  }
