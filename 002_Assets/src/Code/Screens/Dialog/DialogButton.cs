/*
 * Exposes the click forwarder and text label of a dialog button, and declares a serializable
 * prefab reference that is tagged with that button type.
 */
using System;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Data;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Screens.Dialog {
[Serializable]
public class DialogButtonPrefab : TagPrefab<DialogButton> {}

public class DialogButton : MonoBehaviour {
  [SerializeField, NotNull] private UIClickForwarder _clickForwarder;
  [SerializeField, NotNull] private Text _text;

  public UIClickForwarder clickForwarder => _clickForwarder;
  public Text text => _text;
}
}
