  /*
   * Abstract component whose subclasses react when they are passed a new hp value.
   */
  using AdvancedInspector;

namespace Code.Cars.events {
  public abstract class CarEventOnHpChange : ComponentMonoBehaviour {
    public abstract void onHpChanged(uint newHp);
  }
}
