/*
 * Runs a parental gate: six answer buttons are cloned from a template, and each show call writes a
 * new multiplication question with the correct product on one random button and wrong numbers on
 * the others. The first click reports the outcome to analytics and pushes a back event. It then
 * runs the caller's success action or opens a "Wrong answer" dialog. The click subscription is
 * held in a tracker that disable disposes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Assets.Code.Init;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using Assets.modules.screen_controller;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Data.typeclasses;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens {
  using com.beltelor.TLPLib.Reactive;
  public class ParentalGateScreen : ScreenBehaviour {
    [SerializeField] private GameObject grid = null;
    [SerializeField] private ParentalButton button = null;
    [SerializeField] private Text questionText = null;

    private ParentalGateScreen() {
    }

    public class Init : DefaultScreen, GameUsableScreen {
      private const int BUTTON_COUNT = 6;
      private readonly ParentalGateScreen backing;
      private readonly List<ParentalButton> buttons = new List<ParentalButton>();
      private readonly Subject<int> buttonClickIdx = new Subject<int>();
      private readonly LORVARELAnalytics analytics;
      private readonly LazyVal<DialogFactory> dialogFactory;
      private readonly IObserver<ScreenEvent> eventStream;
      private readonly DisposableTracker disposableTracker = new DisposableTracker();
      /// <summary>
      /// Empty until show records who opened the gate; read by analyticsAdditionalData.
      /// </summary>
      private Option<string> callSource = F.none<string>();

      public Init(ParentalGateScreen backing, LORVARELAnalytics analytics,
        LazyVal<DialogFactory> dialogFactory, IObserver<ScreenEvent> eventStream
      ) : base(ScreensEnum.ParentalGate, null) {
        this.backing = backing;
        this.analytics = analytics;
        this.dialogFactory = dialogFactory;
        this.eventStream = eventStream;
        for (var i = 0; i < BUTTON_COUNT; i++) {
          var go = Instantiate(backing.button);
          // Passing false keeps the clone's local layout values so the grid can place it.
          go.transform.SetParent(backing.grid.transform, false);
          go.gameObject.SetActive(true);
          // The loop variable is shared across iterations, so without this copy every handler
          // would push BUTTON_COUNT.
          var localIdx = i;
          go.gameObject.uiClick().subscribe(go.gameObject, _ => buttonClickIdx.push(localIdx));
          buttons.Add(go);
        }
        
        // The template is hidden only after cloning, and each clone was activated explicitly, so
        // the clones stay visible.
        backing.button.gameObject.SetActive(false);
      }

      public override GameObject gameObject => backing.gameObject;
      /// <summary>
      /// For example, callSource "settings" yields "parental-gate-source-settings".
      /// </summary>
      public override Option<string> analyticsAdditionalData =>
        callSource.map(s => $"parental-gate-source-{s}");
      
      public void Dispose() {
      }

      public Init show(Action onSuccess, string callSource) {
        this.callSource = callSource.some();
        
        // Unity's integer Range excludes its upper bound, so a is 5 to 9 and the answer is 25 to
        // 45.
        var a = UnityEngine.Random.Range(5, 10);
        backing.questionText.text = $"{a} x {5} = ?";
        var answer = a * 5;
        // Index 0 to 5 of the one button that gets the correct answer.
        var randomInt = UnityEngine.Random.Range(0, BUTTON_COUNT);
        for (var i = 0; i < BUTTON_COUNT; i++) {
          var value = i == randomInt ? answer : getWrongAnswer(answer);
          buttons[i].label.text = Str.s(value);
        }
        
        buttonClickIdx.subscribeForOneEvent(
          disposableTracker, idx => {
            var success = idx == randomInt;
            analytics.report(new AE_ParentalGate(success));
            // The gate closes on either outcome, before the protected action runs: a plain back to
            // the screen it was opened from, which the start screen always lies behind.
            eventStream.push(new ScreenEventBackClicked(ImmutableSortedSet.Create(ScreenTag.navigateBack)));
            if (success) {
              onSuccess();
            }
            else {
              dialogFactory.strict.createShortInfo(
                "Wrong answer", "Close", ModalDialog.ButtonType.NEGATIVE
              );
            }
          });

        return this;
      }

      private static int getWrongAnswer(int answer) {
        // Range gives 10 to 99, and a value equal to the answer is bumped by one, so a wrong
        // answer never equals the right one.
        var wrongAnswer = UnityEngine.Random.Range(10, 100);
        if (wrongAnswer == answer)
          wrongAnswer++;
        return wrongAnswer;
      }

      public override void disable() {
        base.disable();
        // Ends the click subscription that show registered on this tracker.
        disposableTracker.Dispose();
      }

      public Option<IScreenWithCoinsView> asScreenWithCoinsView =>
        F.none_;
    }
  }
}
