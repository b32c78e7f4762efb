/*
 * A toggle: setEnabled switches which serialized object groups are active, and uiClick exposes
 * clicks from a forwarder that is found or added on first use.
 */
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace com.beltelor.TLPLib.Binding {
  /// <summary>A clickable toggle that shows one set of objects when enabled and another when disabled.</summary>
  public class ToggleBinding : MonoBehaviour {
    [SerializeField] GameObject[] _activeWhenEnabled = new GameObject[0];
    [SerializeField] GameObject[] _activeWhenDisabled = new GameObject[0];

    UIClickForwarder forwarder;

    public bool isEnabled { get; private set; }

    public IObservable<Functional.Unit> uiClick {
      get {
        // Unity's null check also catches a destroyed forwarder, which is then looked up or added
        // again.
        if (!forwarder) {
          forwarder = GetComponent<UIClickForwarder>();
          if (!forwarder) forwarder = gameObject.AddComponent<UIClickForwarder>();
        }
        return forwarder.onClick;
      }
    }

    public void setEnabled(bool enabled) {
      isEnabled = enabled;
      // Null entries are skipped; isEnabled stays false until this is first called.
      foreach (var go in _activeWhenEnabled) if (go) go.SetActive(enabled);
      foreach (var go in _activeWhenDisabled) if (go) go.SetActive(!enabled);
    }
  }
}
