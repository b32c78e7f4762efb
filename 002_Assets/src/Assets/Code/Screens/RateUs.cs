/*
 * Shows a rate-the-game prompt with a mascot once the player's accumulated play time passes a
 * configured delay, unless the prompt was already answered. Play time is kept in a player pref:
 * the saved value is read once in init and Time.time is added to it, with the sum saved every 60
 * seconds. The public init clones the mascot and waits for the config future, and onCfgLoad builds
 * the speech windows and click handlers only when a rate link is present. After that, show plays
 * the small greeting, a click moves the mascot to the big position and starts the question
 * dialogs, and every close path goes through hide.
 */
using System;
using System.Linq;
using Assets.Code.Configuration;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Factories;
using DG.Tweening;
using Code.Screens;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens {
  public class RateUs: MonoBehaviour {
    [SerializeField] Transform mascotPosSmall;
    [SerializeField] Transform mascotPosBig;
    [SerializeField] RectTransform dialogPosSmall;

    FloatingWindow mascotInfoWindow;
    FloatingWindow mascotInfoWindow2;
    bool isActive, inited, cfgLoaded;
    /// <summary>
    /// Lazily built factory that supplies the question dialogs and the pool used for the speech
    /// windows and modal dialogs.
    /// </summary>
    LazyVal<DialogFactory> dialogFactory;

    /// <summary>
    /// Play time persisted across sessions, while beginTime holds the value it had when this
    /// session's init ran.
    /// </summary>
    PrefVal<Duration> totalTime;
    Duration beginTime;
    Duration rateUsDelay;
    /// <summary>
    /// Set as soon as the player answers the first question either way, which stops later automatic
    /// prompts.
    /// </summary>
    PrefVal<bool> completed;
    const float DELAY_BETWEEN_MASCOT_INFOS = 0.7f;

    #region Method invocations

    /// <summary>
    /// The init call does nothing if init already ran, and the timer then keeps the persisted play
    /// time current.
    /// </summary>
    public void Start() {
      init();
      ASync.EveryXSeconds(60, () => {
        var now = getTotalPlayTime();
        totalTime.value = now;
        return true;
      });
    }

    /// <summary>
    /// Example: 600 seconds saved from earlier sessions plus Time.time 120 gives 720 seconds.
    /// </summary>
    Duration getTotalPlayTime() { return beginTime + Duration.fromSeconds(Time.time); }

    void init() {
      // The guard lets Start, show, hide and the public init all call this without repeating
      // setup.
      if (inited) return;
      inited = true;

      closeAction = new ModalDialog.BA_Code(hide);
      totalTime = PrefVal.player.duration(TOTAL_TIME, new Duration(0));
      completed = PrefVal.player.boolean(RATE_US_COMPLETED, false);
      beginTime = totalTime.value;
      mascot.gameObject.setLayerRecursively((int) unity_setting_handles.Layers.UI);

      mascot.setActive(false);
    }

    string rateUrl;
    Mascot mascot;
    /// <summary>
    /// The mascot is cloned before init() runs because init() sets the clone's layer and hides it.
    /// </summary>
    public void init(Future<LORVARELConfig> lorvarelConfig, GameConfigCommon gameConfig, LazyVal<DialogFactory> dialogFactory, MascotPrefab mascot) {
      this.dialogFactory = dialogFactory;
      this.mascot = mascot.prefab.clone(null, null, mascotPosSmall);
      init();
      lorvarelConfig.onComplete(lorvarelCfg => {
        // With no rate link cfgLoaded stays false, so show always returns early and the prompt
        // never appears.
        if (string.IsNullOrEmpty(lorvarelCfg.links.rate)) return;

        rateUrl = lorvarelCfg.links.rate;
        rateUsDelay = gameConfig.rateUs.delayTime;
        // A failure while building the UI is logged instead of escaping the config callback.
        F.doTry(onCfgLoad).exception.each(e => Log.d.error(e));
      });
    }

    void onCfgLoad() {
      cfgLoaded = true;
      mascotInfoWindow = makeMascotInfoWindow("Hello");
      mascotInfoWindow2 = makeMascotInfoWindow("Do you like this game?");
      mascotPosSmall.gameObject.EnsureComponent<InvisibleUIClickEventsReceiver>();
      dialogPosSmall.gameObject.EnsureComponent<InvisibleUIClickEventsReceiver>();
      // A click on either the small mascot or the small dialog counts, but only while the small
      // dialog is visible, so the question flow can start once per showing.
      mascotPosSmall.gameObject.uiClick().join(dialogPosSmall.gameObject.uiClick()).subscribe(gameObject, _ => {
        if (dialogPosSmall.gameObject.activeSelf) {
          moveCarToBig();
          askDoYouLike();
        }
      });
      // The prompt stays hidden until show reactivates it.
      gameObject.SetActive(false);
    }

    FloatingWindow makeMascotInfoWindow(string text) {
      var window = FloatingWindow.create(text, dialogFactory.strict.pool);
      var windowGo = window.gameObject;
      var windowTransform = windowGo.GetComponent<RectTransform>();
      // Zero anchors to one and zero size delta make the window fill dialogPosSmall exactly.
      windowTransform.SetParent(dialogPosSmall, false);
      windowTransform.anchorMin = Vector2.zero;
      windowTransform.anchorMax = Vector2.one;
      windowTransform.anchoredPosition = Vector2.zero;
      windowTransform.sizeDelta = Vector2.zero;
      windowGo.SetActive(false);
      return window;
    }

    #endregion

    #region Dialogs

    /// <summary>
    /// The small dialog is hidden at once, and the mascot takes the one-second slide only when it
    /// is not already under mascotPosBig.
    /// </summary>
    void moveCarToBig() {
      dialogPosSmall.gameObject.SetActive(false);
      // If big dialog mode was not shown.
      if (mascot.transform.parent != mascotPosBig) {
        DOTween
          .Sequence()
          .Append(mascot.transform.DOLocalMoveX(-400, 0.5f))
          .AppendCallback(() => {
            // SetParent with false keeps the local x of -400, so the mascot reappears off to the
            // side of the big position and then slides to 0.
            mascot.transform.SetParent(mascotPosBig, false);
            mascot.runMascotAnimation(mascot.movedOutAnimation);
          })
          .Append(mascot.transform.DOLocalMoveX(0, 0.5f))
          .AppendCallback(() => mascot.runMascotAnimation(mascot.movedInAnimation));
      }
    }

    void askDoYouLike() {
      mascot.runMascotAnimation(mascot.talkingAnimation);
      // Yes leads to the rating question, No leads to the feedback form, and closing hides the
      // prompt.
      dialogFactory.strict.createQuestion("Do you like this game?",
                                          new ModalDialog.ButtonData("Yes", ModalDialog.ButtonType.POSITIVE, new ModalDialog.BA_Code(askWannaRate)),
                                          new ModalDialog.ButtonData("No", ModalDialog.ButtonType.NEGATIVE, new ModalDialog.BA_Code(showForm)),
                                          closeAction);
    }

    void askWannaRate() {
      // Marked done before the answer, so choosing No here still stops future prompts.
      dialogCompleted();
      mascot.runMascotAnimation(mascot.jumpingAnimation);
      dialogFactory.strict.createQuestion("Do you want to rate this game?",
                                          new ModalDialog.ButtonData("Yes", ModalDialog.ButtonType.POSITIVE, new ModalDialog.BA_Code(showStore)),
                                          new ModalDialog.ButtonData("No", ModalDialog.ButtonType.NEGATIVE, closeAction),
                                          closeAction);
    }

    void showForm() {
      dialogCompleted();
      mascot.runMascotAnimation(mascot.sadAnimation);
      ModalInputDialog.runInput(
        "Where can we improve?", "Write all your thoughts here...",
        F.these(
          new ModalInputDialog.ButtonData(new ModalDialog.ButtonCommonData("Close", ModalDialog.ButtonType.NEGATIVE), _ => closeAction),
          new ModalInputDialog.ButtonData(new ModalDialog.ButtonCommonData("Submit", ModalDialog.ButtonType.POSITIVE), formText => new ModalDialog.BA_Code(() => sendForm(formText)))),
        dialogFactory.strict.pool,
        closeAction
      );
    }

    void showStore() {
      Application.OpenURL(rateUrl);
      // The thank-you dialog appears one second after the store link is opened.
      ASync.WithDelay(1, showSentRating);
    }

    void createThanksDialog() {
      mascot.runMascotAnimation(mascot.thankYouAnimation);
      ModalDialog.run("Thank you!", new ModalDialog.ButtonData("Close", ModalDialog.ButtonType.POSITIVE, closeAction).thiz().t<ModalDialog.ButtonData>(), dialogFactory.strict.pool, closeAction, false);
    }

    void sendForm(string text) {
      moveCarToBig();
      dialogCompleted();
      // Whitespace-only text trims to empty, so nothing is sent, but the thank-you dialog is still
      // shown.
      text = text.Trim();

      if (text.Length > 0) {
        WWWForm form = new WWWForm();
        form.AddField("auth_key", "FEEDBACK_AUTH_KEY_PLACEHOLDER");
        form.AddField("client_id", ObroViaAnalytics.clientId.value);
        // The app name is added in square brackets before the text.
        form.AddField("data", $"[{LORVARELSettings.appName}] {text}");
        new WWW("http://feedback.example:9000/feedback/create", form).forSideEffects();
      }
      createThanksDialog();
    }

    void showSentRating() {
      dialogCompleted();
      createThanksDialog();
    }

    void dialogCompleted() {
      completed.value = true;
    }

    #endregion

    #region Common

    const string TOTAL_TIME = "total-time-v2";
    const string RATE_US_COMPLETED = "rate-us-completed";
    /// <summary>
    /// Shared close action for every dialog, wrapping hide.
    /// </summary>
    ModalDialog.ButtonAction closeAction;

    /// <summary>
    /// forceShow skips only the play-time and completed checks, and the config and already-active
    /// checks still apply.
    /// </summary>
    public void show(bool forceShow = false) {
      try {
        init();
        if (!cfgLoaded) {
          if (Log.d.isDebug())
            Log.d.debug($"{nameof(RateUs)}#{nameof(show)}({nameof(forceShow)}={forceShow}) " +
                        "returning because config is not loaded yet.");
          return;
        }
        if (isActive) {
          if (Log.d.isDebug())
            Log.d.debug($"{nameof(RateUs)}#{nameof(show)}({nameof(forceShow)}={forceShow}) " +
                        "returning because it is already active.");
          return;
        }
        if (!forceShow) {
          if (getTotalPlayTime() < rateUsDelay) return;
          if (completed.value) return;
        }
        isActive = true;
        gameObject.SetActive(true);
        // Resets the mascot to the small position, since an earlier showing may have left it under
        // mascotPosBig.
        mascot.transform.localPosition = Vector3.zero;
        mascot.transform.SetParent(mascotPosSmall, false);
        mascot.setActive(true);
        dialogPosSmall.gameObject.SetActive(true);
        mascotInfoWindow.gameObject.SetActive(true);
        mascotInfoWindow2.gameObject.SetActive(false);
        animateIn();
      }
      catch (Exception e) {
        Log.d.error(e);
        // On any error the prompt is hidden rather than left half-shown.
        hide();
      }
    }

    void animateIn() {
      dialogPosSmall.transform.localScale = Vector3.zero;
      // The mascot slides in from 300 units left for 0.3 s and the first bubble bounces in for 0.5
      // s, then after 0.7 s the second bubble replaces it and bounces in for 0.5 s, about 2 s in
      // total.
      DOTween.Sequence()
        .Append(DOTween.Sequence().Append(mascot.transform.DOLocalMoveX(-300, 0.3f).From())
                  .Append(dialogPosSmall.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBounce))
                  .AppendInterval(DELAY_BETWEEN_MASCOT_INFOS)
                  .AppendCallback(() => {
                    mascotInfoWindow.gameObject.SetActive(false);
                    mascotInfoWindow2.gameObject.SetActive(true);
                    dialogPosSmall.transform.localScale = Vector3.zero;
                  }))
        .Append(DOTween.To(() => Vector3.zero, v => dialogPosSmall.transform.localScale = v, Vector3.one, 0.5f).SetEase(Ease.OutBounce));
    }

    public void hide() {
      try {
        init();
        if (!isActive) return;
        if (mascot.transform.parent == mascotPosBig) {
          // From the big position the mascot slides off for 0.5 s before everything is hidden, and
          // isActive stays true until then.
          mascot.transform.DOLocalMoveX(-400, 0.5f).OnComplete(hide2);
        }
        else {
          hide2();
        }
      }
      catch (Exception e) {
        Log.d.error(e);
      }
    }

    /// <summary>
    /// Clears the active flag and hides the mascot, both speech windows, the small dialog and this
    /// object.
    /// </summary>
    void hide2() {
      isActive = false;
      mascot.setActive(false);
      mascotInfoWindow.gameObject.SetActive(false);
      mascotInfoWindow2.gameObject.SetActive(false);
      dialogPosSmall.gameObject.SetActive(false);
      gameObject.SetActive(false);
    }

    #endregion
  }
}
