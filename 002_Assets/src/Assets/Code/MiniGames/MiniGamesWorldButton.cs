/*
 * Holds a click forwarder and an inner transform assigned in the inspector, and exposes both
 * read-only.
 */
namespace Assets.Code.MiniGames {
  using com.beltelor.TLPLib.Components;
  using JetBrains.Annotations;
  using UnityEngine;

  public class MiniGamesWorldButton : MonoBehaviour {
    [SerializeField, NotNull] UIClickForwarder _clickForwarder;
    [SerializeField, NotNull] Transform _innerElement;

    /// <summary>
    /// Callers can use the forwarder but cannot replace it.
    /// </summary>
    public UIClickForwarder clickForwarder => _clickForwarder;

    public Transform innerElement => _innerElement;
  }

}
