using Assets.Code.Screens.Dialog;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Pools;

namespace Assets.Code.Screens.Factories {
  /// <summary>Opens the game's standard dialogs from one pool of dialog objects.</summary>
  public class DialogFactory {
    public readonly GameObjectPool<DialogBinding> pool;

    public DialogFactory(GameObjectPool<DialogBinding> pool) {
      this.pool = pool;
    }

    /// <summary>
    /// A question with a yes and a no button. Closing it (back or close) runs closeAction, or the
    /// no button's action when none is given.
    /// </summary>
    public ModalDialog createQuestion(
      string title, ModalDialog.ButtonData yesButton, ModalDialog.ButtonData noButton,
      ModalDialog.ButtonAction closeAction = null
    ) => ModalDialog.run(
      title, new These<ModalDialog.ButtonData, ModalDialog.ButtonData>(yesButton, noButton),
      pool, closeAction ?? noButton.action
    );

    /// <summary>A message with one button that just closes it.</summary>
    public ModalDialog createShortInfo(
      string text, string buttonText, ModalDialog.ButtonType buttonType = ModalDialog.ButtonType.POSITIVE
    ) => ModalDialog.run(
      text,
      new These<ModalDialog.ButtonData, ModalDialog.ButtonData>(thisValue: new ModalDialog.ButtonData(buttonText, buttonType)),
      pool, ModalDialog.BA_NoOp.instance
    );
  }
}
