/*
 * Turns a button's state and the controller connection status into whether a group of images is
 * shown.
 */
using com.beltelor.ObroVia.Components.Controller;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using UnityEngine.UI;
using static Assets.Code.Screens.PlayUI.PlayUI;

namespace Assets.Code.Screens.PlayUI {
  public static class ControllerUIHelpers {
    /// <summary>
    /// Images are enabled only while the state's enabledOrVisuals() and isConnected are both true,
    /// combined by F.and2; the subscription is tied to tracker.
    /// </summary>
    public static ISubscription enableImages(GameObject tracker, IRxVal<ButtonState> buttonState, System.Collections.Generic.IEnumerable<Image> images) =>
      buttonState.map(s => s.enabledOrVisuals())
      .zip(ControllerIsConnected.isConnected, F.and2)
      .subscribe(tracker, enabled => {
        foreach (var image in images)
          image.enabled = enabled;
      });
  }
}
