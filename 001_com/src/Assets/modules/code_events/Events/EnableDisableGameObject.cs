using UnityEngine;

namespace Assets.modules.code_events.Events {
  /**
   * <summary>
   * Enables a disables a <see cref="GameObject"/> as an event
   * </summary>
   */
  [AddComponentMenu("")]
  public class EnableDisableGameObject : CodeEvent {
    [SerializeField] private GameObject _gameObject;
    [SerializeField] private bool _enabled;

    /**
     * <inheritdoc />
     */
    public override void onEvent() {
      // SetActive applies a fixed state, so firing this twice changes nothing more. An unassigned
      // object throws here.
      _gameObject.SetActive(_enabled);
    }
  }
}
