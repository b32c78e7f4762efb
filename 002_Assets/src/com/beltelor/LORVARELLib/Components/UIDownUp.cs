/*
 * Tracks whether the left pointer button is held on a UI element and exposes this as a flag backed
 * by a reactive reference. The press counter and the flag are cleared together when the component
 * is disabled.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Components.ui;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.beltelor.TLPLib.Components {
  public class UIDownUp : PointerDownUp, IMB_OnDisable {
    private readonly IRxRef<bool> _isDownRx = RxRef.a(false);
    /// <summary>
    /// Counts left presses not yet matched by a release. isDown stays true while this count is
    /// above zero.
    /// </summary>
    private int downs;

    public bool isDown { get { return _isDownRx.value; } }

    protected override void onPointerDown(PointerEventData eventData) {
      if (eventData.button == PointerEventData.InputButton.Left) {
        downs++;
        _isDownRx.value = true;
      }
    }

    protected override void onPointerUp(PointerEventData eventData) {
      if (eventData.button == PointerEventData.InputButton.Left) {
        downs--;
        // Extra releases would push the count below zero. It is clamped back to zero so that one
        // later press still sets the flag.
        if (downs <= 0) {
          downs = 0;
          _isDownRx.value = false;
        }
      }
    }

    public override void OnDisable() {
      base.OnDisable();
      _isDownRx.value = false;
      downs = 0;
    }
  }
}
