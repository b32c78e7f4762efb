/*
 * Code event that, for each PlayScreen instance, first sets which controls are active and then
 * applies the configured auto movement mode.
 */
using Assets.Code.Screens;
using Assets.Code.Screens.PlayUI;
using Assets.modules.code_events.Events;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace Assets.modules.code_events_fkr.events {
  [AddComponentMenu("")]
  public class CodeEventSetAutoMovement : CodeEvent {
    [SerializeField] PlayScreen.AutoMovement autoMovement;

    [SerializeField] bool turnOffGoButton;
    [SerializeField] bool turnOffTiltButtons;
    [SerializeField] bool turnOffActions;

    public override void onEvent() {
      var e = PlayScreen.instance.GetEnumerator();
      while (e.MoveNext()) {
        var levelInit = e.Current;
        // Each turnOff flag is inverted into an active flag, and the health binding follows the go
        // button.
        levelInit.setControlsActive(!(turnOffGoButton), !(turnOffTiltButtons), !(turnOffActions), StandardPlayUIBase.HealthBindingState.SameAsGoButton);
        levelInit.setAutoMovement(autoMovement);
      }
    }
  }
}
