using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Factories;
using com.beltelor.ObroVia.user_consent;
using com.beltelor.TLPLib.Binding;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace Assets.Code.Screens.Bindings {
  /// <summary>
  /// The about screen's switch for the player's global data collection preference.
  /// </summary>
  public class DataCollectionToggle : ToggleBinding {
    public class Init {
      public Init(DataCollectionToggle backing, LazyVal<DialogFactory> dialogFactory) {
        var allowed = GlobalConsent.dataCollectionAllowedGlobal;
        // The switch shows the stored preference, also when it is changed from elsewhere.
        allowed.subscribe(backing.gameObject, backing.setEnabled);
        backing.uiClick.subscribe(backing.gameObject, _ => {
          if (!allowed.value) {
            allowed.value = true;
            return;
          }
          // Turning data collection off is asked first; declining leaves it on.
          dialogFactory.strict.createQuestion(
            "Are you sure you want to turn data collection off?",
            new ModalDialog.ButtonData(
              new ModalDialog.ButtonCommonData("Yes", ModalDialog.ButtonType.POSITIVE),
              new ModalDialog.BA_Code(() => allowed.value = false)
            ),
            new ModalDialog.ButtonData(
              new ModalDialog.ButtonCommonData("No", ModalDialog.ButtonType.NEGATIVE),
              ModalDialog.BA_NoOp.instance
            )
          );
        });
      }
    }
  }
}
