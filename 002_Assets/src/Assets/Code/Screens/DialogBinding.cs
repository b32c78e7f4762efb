using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Assets.Code.Screens.Dialog;
using ButtonAction = Assets.Code.Screens.Dialog.ModalDialog.ButtonAction;

namespace Assets.Code.Screens {
  /// <summary>
  /// The dialog prefab: a text, up to two buttons, a close button, an input field and the
  /// overlay that dims what is behind. The windows borrow it from a pool and set it up for one use
  /// each time.
  /// </summary>
  public class DialogBinding : MonoBehaviour {
    [SerializeField, NotNull] Text _text;
    [SerializeField, NotNull] Button _leftButton, _rightButton, _closeButton;
    [SerializeField, NotNull] Text _leftButtonText, _rightButtonText;
    /// <summary>The input row: the typed text and the placeholder shown while it is empty.</summary>
    [SerializeField] GameObject _input;
    [SerializeField] Text _inputText, _inputPlaceholder;
    [SerializeField, NotNull] Image _overlay;
    [SerializeField] float _animationDuration = 0.3f;

    public Image overlay => _overlay;
    public float animationDuration => _animationDuration;

    /// <summary>Text only: no buttons, no overlay.</summary>
    public void setupForFloatingWindow(string text) {
      _text.text = text;
      _overlay.gameObject.SetActive(false);
      setButton(_leftButton, _leftButtonText, Option<string>.None);
      setButton(_rightButton, _rightButtonText, Option<string>.None);
      _closeButton.gameObject.SetActive(false);
      if (_input) _input.SetActive(false);
    }

    /// <summary>Shows the text and the given buttons; the result pushes the action of the button clicked.</summary>
    public IObservable<ButtonAction> setupForModalDialog(
      string text, These<ModalDialog.ButtonData, ModalDialog.ButtonData> buttons,
      bool showClose, ButtonAction closeAction
    ) {
      var subject = setupCommon(text, showClose, closeAction);
      if (_input) _input.SetActive(false);
      var left = buttons.thisValue;
      var right = buttons.thatValue;
      setButton(_leftButton, _leftButtonText, left.map(_ => _.common.text));
      setButton(_rightButton, _rightButtonText, right.map(_ => _.common.text));
      foreach (var b in left) _leftButton.onClick.AddListener(() => subject.push(b.action));
      foreach (var b in right) _rightButton.onClick.AddListener(() => subject.push(b.action));
      return subject;
    }

    /// <summary>As a modal dialog, with an input field whose text the buttons' actions get.</summary>
    public IObservable<ButtonAction> setupForModalInputDialog(
      string text, string placeholderText,
      These<ModalInputDialog.ButtonData, ModalInputDialog.ButtonData> buttons,
      bool showClose, ButtonAction closeAction
    ) {
      var subject = setupCommon(text, showClose, closeAction);
      _input.SetActive(true);
      _inputText.text = "";
      _inputPlaceholder.text = placeholderText;
      var left = buttons.thisValue;
      var right = buttons.thatValue;
      setButton(_leftButton, _leftButtonText, left.map(_ => _.common.text));
      setButton(_rightButton, _rightButtonText, right.map(_ => _.common.text));
      foreach (var b in left) _leftButton.onClick.AddListener(() => subject.push(b.action(_inputText.text)));
      foreach (var b in right) _rightButton.onClick.AddListener(() => subject.push(b.action(_inputText.text)));
      return subject;
    }

    Subject<ButtonAction> setupCommon(string text, bool showClose, ButtonAction closeAction) {
      var subject = new Subject<ButtonAction>();
      _text.text = text;
      _overlay.gameObject.SetActive(true);
      _leftButton.onClick.RemoveAllListeners();
      _rightButton.onClick.RemoveAllListeners();
      _closeButton.onClick.RemoveAllListeners();
      _closeButton.gameObject.SetActive(showClose);
      if (showClose) _closeButton.onClick.AddListener(() => subject.push(closeAction));
      return subject;
    }

    static void setButton(Button button, Text label, Option<string> text) {
      button.gameObject.SetActive(text.isSome);
      foreach (var t in text) label.text = t;
    }
  }
}
