/*
 * Component on an upgrade prefab that holds the code events raised when the upgrade activates,
 * deactivates and activates in the UI, along with the transforms to scale. Disposing it destroys
 * its whole GameObject.
 */
using System;
using AdvancedInspector;
using Assets.modules.code_events.Events;
using UnityEngine;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.validations;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Assets.Code.Weapons {
  public class WeaponUpgradeBinding : MonoBehaviour, IDisposable {
    /// <summary>
    /// Unity defers Destroy until the end of the current frame, so the object stays usable until
    /// then.
    /// </summary>
    public void Dispose() {
      Destroy(gameObject);
    }

    /// <summary>
    /// NonEmpty asks validation for at least one entry in each array.
    /// </summary>
    [SerializeField, NonEmpty, CreateDerived] private CodeEvent[] _onActivate;
    [SerializeField, NonEmpty, CreateDerived] private CodeEvent[] _onDeactivate;
    [SerializeField, NonEmpty, CreateDerived] private CodeEvent[] _onActivateUI;

    [SerializeField, NonEmpty]
    private Transform[] _scalers;

    public CodeEvent[] onActivate { get { return _onActivate; } }
    public CodeEvent[] onDeactivate { get { return _onDeactivate; } }
    public CodeEvent[] onActivateUI { get { return _onActivateUI; } }

    public Transform[] scalers { get { return _scalers; } }
  }
}
