/*
 * Exposes the pause panel's Inspector-assigned UI pieces as read-only properties for other code to
 * wire up. These are the home, restart and resume buttons, an optional close button, the tint
 * image with its own click forwarder, and the panel transform.
 */
using System;
using JetBrains.Annotations;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.unity_serialization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace Assets.Code.Screens.Bindings {
  /// <summary>
  /// A concrete non-generic subclass so Unity can serialize an optional BeltarixItems field.
  /// </summary>
  [Serializable] public class UnityOptionBeltarixItems : UnityOption<BeltarixItems> {}

  public class PausePanelBinding : MonoBehaviour {
    /// <summary>
    /// FormerlySerializedAs keeps values that scenes and prefabs stored under the old unprefixed
    /// field names, so renaming these fields keeps their Inspector assignments.
    /// </summary>
    [SerializeField] [NotNull] [FormerlySerializedAs("home")] UIClickForwarder _home;
    [SerializeField] [NotNull] [FormerlySerializedAs("restart")] UIClickForwarder _restart;
    [SerializeField] [NotNull] [FormerlySerializedAs("resume")] UIClickForwarder _resume;
    /// <summary>
    /// Optional, so a panel can be set up without a close button.
    /// </summary>
    [SerializeField] [NotNull] [FormerlySerializedAs("close")] UnityOptionUIClickForwarder _close;
    [SerializeField] [NotNull] [FormerlySerializedAs("tint")] Image _tint;
    [SerializeField] [NotNull] UIClickForwarder _tintClickForwarder;
    [SerializeField] [NotNull] [FormerlySerializedAs("panel")] Transform _panel;

    [NotNull] public UIClickForwarder home => _home;
    [NotNull] public UIClickForwarder restart { get { return _restart; } }
    [NotNull] public UIClickForwarder resume { get { return _resume; } }
    [NotNull] public UnityOptionUIClickForwarder close { get { return _close; } }
    [NotNull] public Image tint { get { return _tint; } }
    [NotNull] public UIClickForwarder tintClickForwarder { get { return _tintClickForwarder; } }
    [NotNull] public Transform panel { get { return _panel; } }
  }
}
