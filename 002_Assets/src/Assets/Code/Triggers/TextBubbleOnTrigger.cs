/*
 * Shows a one-time speech bubble when a Body-layer collider enters this trigger. The bubble's
 * authored text is typed out letter by letter. Before typing, the car brakes and controls are
 * turned off. A pointer press speeds up typing. Once typing has finished, a press or a delay
 * closes the bubble, restores controls and invokes onClose. State moves NotStarted → Ongoing →
 * OngoingFast → FinishedTyping → Closing.
 */
using System;
using System.Collections;
using Assets.Code.Cars;
using Assets.Code.Screens;
using static Assets.Code.Screens.PlayScreen.Init;
using Assets.Code.Screens.PlayUI;
using com.beltelor.TLPLib.Collection;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Utilities;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using static com.beltelor.TLPLib.Functional.F;
using Coroutine = UnityEngine.Coroutine;

namespace Assets.Code.Triggers {
  [RequireComponent(typeof(Collider2D))]
  public class TextBubbleOnTrigger : MonoBehaviour, IMB_OnTriggerEnter2D, IMB_Update, IMB_Awake, IMB_OnValidate {
    [SerializeField, NotNull] TextBubbleBinding textBubble;
    [SerializeField]
    bool turnOffControlsDuringText = true;
    [SerializeField]
    bool closeAfterDelay = true;
    [SerializeField]
    bool closeOnClick = true;
    [SerializeField] float delayBeforeClose = 1f;
    [SerializeField] float letterPopDuration = 0.1f;
    [SerializeField] float letterPopFastDuration = 0.005f;

    [SerializeField] float breakingDuration = 0.2f;
    [SerializeField] UnityEvent onClose;

    /// <summary>
    /// Holds the braking coroutine, so closePopup can stop it.
    /// </summary>
    Option<Coroutine> breakCorOpt = none<Coroutine>();
    State state;
    /// <summary>
    /// Current delay between letters: letterPopDuration at trigger time, letterPopFastDuration
    /// after a press.
    /// </summary>
    float _letterPopDuration;
    /// <summary>
    /// Set only when a car instance exists, which makes the bubble fire once.
    /// </summary>
    bool triggered;
    /// <summary>
    /// The label's authored text, captured before the label is cleared for typing.
    /// </summary>
    string message;

    static Option<LevelInit> playScreenOpt => PlayScreen.instance;

    /// <summary>
    /// The bubble stays hidden until triggered.
    /// </summary>
    public void Awake() => textBubble.gameObject.SetActive(false);

    IEnumerator typeText(System.Action onTypingFinished) {
      // The cached wait is rebuilt only when _letterPopDuration changes, so a press mid-typing
      // applies from the next letter (0.1 s to 0.005 s).
      var dur = _letterPopDuration;
      var wait = new WaitForSeconds(dur);

      foreach (var c in message) {
        textBubble.text.text += c.ToString();
        if (dur != _letterPopDuration) {
          dur = _letterPopDuration;
          wait = new WaitForSeconds(dur);
        }
        yield return wait;
      }
      // From here, Update's press handling can close the bubble.
      state = State.FinishedTyping;

      // onTypingFinished is closePopup when started from OnTriggerEnter2D.
      if (closeAfterDelay) ASync.WithDelay(delayBeforeClose, onTypingFinished, this);
    }

    public void closePopup() {
      // The delayed close and a press can both call this; only the first one acts.
      if (state == State.Closing) return;
      state = State.Closing;
      foreach (var bCor in breakCorOpt) StopCoroutine(bCor);
      breakCorOpt = none<Coroutine>();
      // Plays the opening animation in reverse, then waits its duration before hiding.
      textBubble.popupAnim.DOPlayBackwards();
      ASync.WithDelay(textBubble.popupAnim.duration, () => {
        if (turnOffControlsDuringText) 
          foreach (var init in playScreenOpt)
            init.setControlsActive(true, true, true, StandardPlayUIBase.HealthBindingState.SameAsGoButton);
        textBubble.gameObject.SetActive(false);
        onClose.Invoke();
      }, this);
    }

    public void OnTriggerEnter2D(Collider2D collision) {
      if (!enabled) return;
      if (triggered) return;
      // Only colliders on the Body layer start the bubble.
      if (collision.gameObject.layer == (int) unity_setting_handles.Layers.Body) {
        state = State.NotStarted;
        message = textBubble.text.text;
        textBubble.text.text = "";
        _letterPopDuration = letterPopDuration; // we have to reset this or after onClose it won't show text dynamically
        textBubble.gameObject.SetActive(true);
        textBubble.popupAnim.DOPlay();
        // Runs only if the play screen has a car.
        foreach (var car in PlayScreen.carInstance) {
          triggered = true;
          if (turnOffControlsDuringText) 
            foreach (var init in playScreenOpt) 
              init.setControlsActive(false, false, false, StandardPlayUIBase.HealthBindingState.SameAsGoButton);            
          // Typing starts after the same breakingDuration that the braking routine gets.
          breakCorOpt = some(StartCoroutine(Utils.RigidBody2DUtils.breakRoutineV2(car.body, breakingDuration)));
          ASync.WithDelay(breakingDuration, () => {
            state = State.Ongoing;
            StartCoroutine(typeText(closePopup));
          }, this);
        }
      }
    }

    /// <summary>
    /// Only pointer presses while the bubble is visible matter.
    /// </summary>
    public void Update() {
      if (!textBubble.gameObject.activeSelf) return;
      if (com.beltelor.TLPLib.InputUtils.Pointer.isDown) {
        // During normal typing, a press only speeds the text up; a second press after typing ends
        // closes it.
        if (state == State.Ongoing) {
          state = State.OngoingFast;
          _letterPopDuration = letterPopFastDuration;
        }
        else if (state == State.FinishedTyping && closeOnClick) // if is ongoing - let the text go faster
          closePopup();
      }
    }

    enum State : int {
      NotStarted = 0,
      Ongoing = 1,
      OngoingFast = 2,
      FinishedTyping = 3,
      Closing = 4
    }

    /// <summary>
    /// Editor hook that forces the required collider into trigger mode.
    /// </summary>
    public void OnValidate() {
      var col = GetComponent<Collider2D>();
      if (!col.isTrigger) {
        col.isTrigger = true;
        Log.d.info($"Turning collider of {name} into trigger, as it is required by {nameof (TextBubbleOnTrigger)} script!");
      }
    }
  }
}
