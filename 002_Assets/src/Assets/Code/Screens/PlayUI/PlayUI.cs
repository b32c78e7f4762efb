using System.Collections.Generic;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using InControl;
using UnityEngine;

namespace Assets.Code.Screens.PlayUI {
  /// <summary>
  /// Base of every play UI: what a control's state can be, whether the game is paused, and the
  /// buttons that the player presses on screen, on a game controller or on the keyboard.
  /// </summary>
  public abstract class PlayUI : MonoBehaviour {
    public enum ButtonState : byte {
      Enabled,
      Disabled,
      /// <summary>The control is drawn but does not respond.</summary>
      DisabledWithVisuals
    }

    public enum PauseState : byte { PLAYING, PAUSED }

    /// <summary>
    /// One button of the play UI. It is held while any of its on-screen objects is pressed, or any
    /// of its controller actions or keyboard keys is held. A press counts only while
    /// <c>cancelIf</c> answers true (every caller passes the condition under which the button
    /// works); when it stops answering true, a held button is released.
    /// </summary>
    public class PlayUIButton {
      readonly Subject<Unit> _onDown = new Subject<Unit>(), _onUp = new Subject<Unit>(), _onClick = new Subject<Unit>();
      public IObservable<Unit> onDown => _onDown;
      public IObservable<Unit> onUp => _onUp;
      public IObservable<Unit> onClick => _onClick;

      public bool isDown { get; private set; }

      readonly IList<PlayerAction> actions;
      readonly IList<KeyCode> keys;
      readonly Fn<bool> cancelIf;
      readonly List<UIDownUp> downUps = new List<UIDownUp>();
      /// <summary>Pointers now down on the objects that forward presses and releases.</summary>
      int pointerDowns;

      public PlayUIButton(
        MonoBehaviour coroutineBehaviour, IList<GameObject> gameObjects, IList<PlayerAction> actions,
        IList<KeyCode> keys = null, Fn<bool> cancelIf = null
      ) {
        this.actions = actions;
        this.keys = keys ?? new KeyCode[0];
        this.cancelIf = cancelIf;

        foreach (var go in gameObjects) {
          var downUp = go.GetComponent<UIDownUp>();
          if (downUp) {
            downUps.Add(downUp);
            continue;
          }
          var forwarder = go.GetComponent<UIClickForwarder>();
          if (!forwarder) continue;
          if (forwarder is UIDownUpForwarder downUpForwarder) {
            downUpForwarder.onDown.subscribe(go, _ => { pointerDowns++; update(); });
            downUpForwarder.onUp.subscribe(go, _ => {
              if (pointerDowns > 0) pointerDowns--;
              update();
            });
          }
          else {
            // A plain click is a press and a release at once.
            forwarder.onClick.subscribe(go, _ => {
              if (!works) return;
              pointerDowns++;
              update();
              pointerDowns--;
              update();
            });
          }
        }

        // Controllers, keys and the objects that only report whether they are held are polled
        // every frame while the behaviour lives.
        ASync.EveryFrame(coroutineBehaviour, () => {
          update();
          return true;
        });
      }

      bool works => cancelIf == null || cancelIf();

      void update() {
        var held = pointerDowns > 0;
        foreach (var downUp in downUps) held |= downUp && downUp.isDown;
        foreach (var action in actions) held |= action.IsPressed;
        foreach (var key in keys) held |= Input.GetKey(key);
        var working = works;
        held &= working;

        if (held == isDown) return;
        isDown = held;
        if (held) _onDown.push(F.unit);
        else {
          _onUp.push(F.unit);
          // A press that was called off is no click.
          if (working) _onClick.push(F.unit);
        }
      }
    }
  }
}
