using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Code.Screens.PlayUI {
  /// <summary>Shows the player's health in the play UI; each kind of view draws it its own way.</summary>
  public abstract class HealthBinding : MonoBehaviour {
    /// <summary>The most health the player can have, as last shown.</summary>
    protected uint maxHealth { get; private set; }

    public abstract void setActive(bool active);
    protected abstract void onHealthUpdate(uint hp);
    protected virtual void onMaxHealthUpdate(uint hp) {}

    /// <summary>Shows the health (and its maximum) as they change, while the tracker lives.</summary>
    public void bind(IRxVal<uint> health, IRxVal<uint> maxHealth, IDisposableTracker tracker) {
      maxHealth.subscribe(tracker, max => {
        this.maxHealth = max;
        onMaxHealthUpdate(max);
      });
      health.subscribe(tracker, onHealthUpdate);
    }
  }
}
