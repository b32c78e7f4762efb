/*
 * Builds the logic behind one about-screen variant. The promo image is shown only when a sprite is
 * supplied. Privacy-policy and terms clicks become open-URL events on the screen's event stream.
 * The data-collection toggle and the privacy-settings button appear only when the matching consent
 * law allows consent. Opening privacy settings clones a consent gate under the screen and stores
 * its close action in backAction. handleBack then closes that gate first and passes the back press
 * to the base only when no gate is open.
 */
using System;
using Code.Screens;
using Assets.Code.Screens.Events;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Assets.Code.Screens.Bindings;
using Assets.Code.Screens.Factories;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.user_consent;
using Assets.modules.legal_gates;
using com.beltelor.TLPLib.Data;

namespace Assets.Code.Screens {
  using com.beltelor.TLPLib.Reactive;
  public class AboutScreenFKR : AboutScreen {
    [SerializeField, NotNull] UIClickForwarder termsOfService;
    [SerializeField, NotNull] UIClickForwarder privacyPolicy;
    [SerializeField, NotNull] UIClickForwarder privacySettings;
    [SerializeField, NotNull] DataCollectionToggle dataCollection;
    [SerializeField, NotNull] GDPRConsentBindingPrefab gdprPrefab;
    [SerializeField, NotNull] Image promoImage;

    AboutScreenFKR() {}

    /// <summary>
    /// Returns this instance, converted to the OneOf, so callers can branch on the concrete
    /// about-screen variant.
    /// </summary>
    public override OneOf<AboutScreenFKR, AboutScreenEltanix, AboutScreenWelvetec> asSubtype => this;

    public class Init : AboutScreen.Init {
      /// <summary>
      /// Holds the close action of a consent gate that is currently open. It is None while no gate
      /// is open, and then handleBack defers to the base.
      /// </summary>
      Option<Action> backAction = Option<Action>.None;
      public Init(
        AboutScreenFKR backing, IObserver<ScreenEvent> eventStream, LazyVal<DialogFactory> dialogFactory,
        DataCollectionConsent lawSet, Option<Sprite> maybePromoImage
      ) : base(backing, eventStream) {
        // The image is hidden when there is no sprite, and the foreach over the Option assigns the
        // sprite at most once.
        backing.promoImage.gameObject.SetActive(maybePromoImage.isSome);
        foreach (var sprite in maybePromoImage) {
          backing.promoImage.sprite = sprite;
        }
        
        backing.privacyPolicy.onClick.subscribe(tracker, _ => eventStream.push(new ScreenEventOpenUrl(
          "http://studio.example/KidsPrivacyPolicy.html", baseScreenName
        )));
        backing.termsOfService.onClick.subscribe(tracker, _ => eventStream.push(new ScreenEventOpenUrl(
          "http://studio.example/KidsTermOfUse.html", baseScreenName
        )));

        var maybeGlobalConsent = lawSet.asGlobal;
        var hasGlobal = maybeGlobalConsent.exists(c => c.canConsent);
        // The toggle is visible only when a global consent exists and can be given. Its Init runs
        // only in that case, so a hidden toggle is never wired.
        backing.dataCollection.gameObject.SetActive(hasGlobal);
        if (hasGlobal) {
          new DataCollectionToggle.Init(backing.dataCollection, dialogFactory).forSideEffects();
        }

        var maybeGDPRConsent = lawSet.asGDPR;
        var hasGDPR = maybeGDPRConsent.exists(c => c.canConsent);
        backing.privacySettings.gameObject.SetActive(hasGDPR);
        if (hasGDPR) {
          backing.privacySettings.onClick.subscribe(tracker, _ => {
            // Each click clones a fresh gate parented to this screen, and close destroys exactly
            // that clone.
            var instance = backing.gdprPrefab.prefab.clone(parent: backing.transform);
            void close() => Destroy(instance.gameObject);
            backAction = new Action(close).some();
            GDPRConsent.startGDPRGate(instance, F.none<LORVARELAnalytics>())
              .onComplete(__ => {
                close();
                backAction = Option<Action>.None;
              });
          });
        }
      }

      public override bool handleBack() {
        // The foreach runs at most once. Returning true consumes the back press after closing the
        // open gate.
        foreach (var action in backAction) {
          action();
          backAction = Option<Action>.None;
          return true;
        }
        return base.handleBack();
      }
    }
  }
}
