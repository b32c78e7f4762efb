/*
 * Turns a pair of on-screen buttons, each also driven by controller actions, into one reactive
 * steering value. The serialized module holds the scene references. Its nested Init class wires
 * each button through PlayUIButton, merges their down/up events into a single float and can show
 * or hide the button visuals.
 */
using System;
using System.Collections.Generic;
using com.beltelor.ObroVia.Components.Controller;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.unity_serialization;
using InControl;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using static com.beltelor.TLPLib.Functional.F;
using Object = UnityEngine.Object;
using static Assets.Code.Screens.PlayUI.PlayUI;

namespace Assets.Code.Screens.PlayUI {
  [Serializable]
  public class DualButtonOption : UnityOption<DualButtonModule> { }
  [Serializable]
  public class DualButtonModule : MonoBehaviour {
    [SerializeField, NotNull] UIDownUp leftButton;
    [SerializeField, NotNull] UIDownUp rightButton;
    [SerializeField, NotNull] GameObject leftButtonVisual;
    [SerializeField, NotNull] GameObject rightButtonVisual;
    [SerializeField, NotNull] public Image leftImage;
    [SerializeField, NotNull] public Image rightImage;
    public Image[] controllerTiltImages;

    public class Init {
      public readonly IRxVal<float> outputRx;
      public readonly DualButtonModule backing;

      public Init(
        MonoBehaviour coroutineBehaviour, DualButtonModule backing, 
        IList<PlayerAction> leftActions, IList<PlayerAction> rightActions,
        Fn<bool> pauseState
      ) {
        this.backing = backing;
        var leftPlayAction = new PlayUIButton(
          coroutineBehaviour, new[] { backing.leftButton.gameObject }, leftActions, null, pauseState
        );

        var rightPlayAction = new PlayUIButton(
          coroutineBehaviour, new[] { backing.rightButton.gameObject }, rightActions, null, pauseState
        );

        // Each side emits 1 (right side: -1) from press until release and holds 0 before any event
        // arrives.
        var leftRx = leftPlayAction.onDown.map(_ => 1f)
          .join(leftPlayAction.onUp.map(_ => 0f))
          .toRxVal(0f);
        var rightRx = rightPlayAction.onDown.map(_ => -1f)
          .join(rightPlayAction.onUp.map(_ => 0f))
          .toRxVal(0f);

        // Summed by add2F: left only gives 1, right only gives -1, both held gives 1 + -1 = 0.
        outputRx = leftRx.zip(rightRx, add2F);
      }

      /// <summary>
      /// Toggles the visual objects, which are separate serialized references from the UIDownUp
      /// buttons.
      /// </summary>
      public void enableButtons(bool enabled) {
        backing.leftButtonVisual.SetActive(enabled);
        backing.rightButtonVisual.SetActive(enabled);
      }
    }
  }
}
