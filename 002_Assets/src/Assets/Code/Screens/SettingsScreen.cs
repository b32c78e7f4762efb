/*
 * Wires the settings screen's controls when Init is constructed. The notification toggle both
 * writes and follows a stored setting. The restore-purchases button appears only on Android, and
 * only after billing support is confirmed. The close button reports analytics and pushes a back
 * event. A build define either wires the about button or destroys it. Every subscription is
 * registered with a tracker taken from the backing game object.
 */
using Assets.Code.Init;
using Assets.Code.Init.LocalNotification;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using JetBrains.Annotations;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.tlpiab;
using UnityEngine;
using com.beltelor.TLPLib.Binding;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.dispose;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Utilities;
using UnityEngine.UI;
using static com.beltelor.TLPLib.Logger.Log;
using static com.beltelor.TLPLib.Logger.ILogExts;

namespace Assets.Code.Screens {
  /// <summary>
  /// Holds the scene references that Init wires. The spinner and the restore button start hidden
  /// until Init shows them.
  /// </summary>
  public class SettingsScreen : ScreenBehaviour {
    [SerializeField, NotNull] private UIClickForwarder
      restorePurchases, close, noAds, about;
    [SerializeField, NotNull] private GameObject notificationToggle;
    [SerializeField, NotNull] private Image loadingSpinner;
    [SerializeField] private bool hideBackButton;

    SettingsScreen() {}

    /// <summary>
    /// Binds one SettingsScreen to its behaviour inside the constructor and exposes it to the
    /// screen system without a coins view.
    /// </summary>
    public class Init : DefaultScreen, GameUsableScreen {
      private readonly SettingsScreen backing;

      public Option<IScreenWithCoinsView>
        asScreenWithCoinsView => F.none_;

      public UIClickForwarder noAds => backing.noAds;

      public void Dispose() {}

      public Init(
        SettingsScreen backing, Option<ITLPIAB> iabOpt,
        LORVARELAnalytics analytics, IObserver<ScreenEvent> eventStream,
        LazyVal<DialogFactory> dialogFactory
      ) : base(ScreensEnum.Settings) {
        this.backing = backing;
        // The spinner is shown only while a purchase restore is running.
        this.backing.loadingSpinner.gameObject.SetActive(false);

        var tracker = backing.gameObject.asDisposableTracker();

        backing.restorePurchases.gameObject.SetActive(false);
        // The future resolves to None at once when there is no IAB or the platform is not Android,
        // so the restore button stays hidden. Otherwise it waits on the store's billing check.
        var supported = iabOpt
          .filter(AppUtils.targetPlatform == AppTargetPlatform.ANDROID)
          .map(_ => _.billingSupported)
          .getOrElse(Future.successful(Option<ITLPSupportedIAB>.None));

        // The toggle is visible only when Parts.ut_notifications is true.
        backing.notificationToggle.SetActive(Parts.ut_notifications);
        // The toggle shows and flips the player's choice that the notification scheduler reads.
        var notifications = backing.notificationToggle.EnsureComponent<ToggleBinding>();
        notifications.uiClick.subscribe(tracker, _ =>
          Settings.localNotificationsEnabled.value = !Settings.localNotificationsEnabled.value
        );
        // Pushes each change of the stored value into the toggle, including the flip made by the
        // click handler above.
        Settings.localNotificationsEnabled.subscribe(tracker, notifications.setEnabled);


        // The foreach body runs only when support is Some, so the click handler is attached at
        // most once.
        supported.onComplete(supportedOpt => {
          foreach (var supportedIab in supportedOpt) {
            backing.restorePurchases.onClick.subscribe(tracker, _ => {
              analytics.report(new AE_UIButtonClick("Restore purchases"));
              backing.loadingSpinner.gameObject.SetActive(true);
              // Both outcomes hide the spinner again. errorOpt carries a value only on failure,
              // which selects the error dialog.
              supportedIab.restorePurchases().onComplete(errorOpt => {
                backing.loadingSpinner.gameObject.SetActive(false);
                if (errorOpt.valueOut(out var error)) {
                  d.error($"Purchases restore failed with an error: {error}");
                  dialogFactory.strict.createShortInfo(
                    "Restore Failed", "Close", ModalDialog.ButtonType.NEGATIVE
                  );
                } else {
                  dialogFactory.strict.createShortInfo(
                    "Restore Successful", "Close", ModalDialog.ButtonType.NEGATIVE
                  );
                }
              });
            });
          }

          // The button ends up visible exactly when billing support was reported.
          backing.restorePurchases.gameObject.SetActive(supportedOpt.isSome);
        });

        backing.close.onClick.subscribe(tracker, _ => {
          analytics.report(new AE_UIButtonClick("Close Settings"));
          eventStream.push(ScreenEventBackClicked.default_);
        });

        // When FREE_TIME is defined, the about button is removed from the scene instead of being
        // wired.
        if (!Defines.FREE_TIME) backing.about.onClick.subscribe(tracker, _ =>
          eventStream.push(ScreenEventAboutButtonClick.instance)
        );
        else Destroy(backing.about.gameObject);
      }

      public override GameObject gameObject => backing.gameObject;
      /// <summary>
      /// The serialized flag is inverted, so ticking hideBackButton in the inspector disables the
      /// back button.
      /// </summary>
      public override bool backButtonEnabled => !backing.hideBackButton;
    }
  }
}
