using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Factories;
using com.beltelor.ObroVia.user_consent;
using com.beltelor.TLPLib.Binding;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using ButtonData = Assets.Code.Screens.Dialog.ModalDialog.ButtonData;
using ButtonCommonData = Assets.Code.Screens.Dialog.ModalDialog.ButtonCommonData;
using BA_Code = Assets.Code.Screens.Dialog.ModalDialog.BA_Code;

namespace Assets.Code.Screens.Bindings {
  /// <summary>The about screen's switch for the player's global data-collection consent.</summary>
  public class DataCollectionToggle : ToggleBinding {
    public class Init {
      /// <summary>
      /// Shows the stored consent and, on a click, asks the player before the consent is changed;
      /// only a yes changes it.
      /// </summary>
      public Init(DataCollectionToggle backing, LazyVal<DialogFactory> dialogFactory) {
        var consent = GlobalConsent.dataCollectionAllowedGlobal;
        consent.subscribe(backing.gameObject, backing.setEnabled);
        backing.uiClick.subscribe(backing.gameObject, _ => {
          var allowed = consent.value;
          dialogFactory.strict.createQuestion(
            allowed ? "Turn off data collection?" : "Allow data collection?",
            new ButtonData(
              new ButtonCommonData("Yes", ModalDialog.ButtonType.POSITIVE),
              new BA_Code(() => consent.value = !allowed)
            ),
            new ButtonData(new ButtonCommonData("No", ModalDialog.ButtonType.NEGATIVE), ModalDialog.BA_NoOp.instance)
          );
        });
      }
    }
  }
}
