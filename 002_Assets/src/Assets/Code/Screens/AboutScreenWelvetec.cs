/*
 * Builds the logic behind a smaller about-screen variant. It shows the promo image only when a
 * sprite is supplied and turns privacy-policy clicks into open-URL events on the screen's event
 * stream. Back presses go to a locally stored close action when one is present, and otherwise to
 * the base screen.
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

namespace Assets.Code.Screens {
  using com.beltelor.TLPLib.Reactive;
  public class AboutScreenWelvetec : AboutScreen {
    [SerializeField, NotNull] UIClickForwarder privacyPolicy;
    [SerializeField, NotNull] Image promoImage;

    AboutScreenWelvetec() {}

    /// <summary>
    /// Returns this instance as the matching OneOf case, so callers can branch on the variant.
    /// </summary>
    public override OneOf<AboutScreenFKR, AboutScreenEltanix, AboutScreenWelvetec> asSubtype => this;

    public class Init : AboutScreen.Init {
      Option<Action> backAction = Option<Action>.None;
      public Init(AboutScreenWelvetec backing, IObserver<ScreenEvent> eventStream, Option<Sprite> maybePromoImage) : base(backing, eventStream) {
        // With no sprite the image stays hidden and the foreach body does not run.
        backing.promoImage.gameObject.SetActive(maybePromoImage.isSome);
        foreach (var sprite in maybePromoImage) {
          backing.promoImage.sprite = sprite;
        }

        // The click is pushed as an event with the base screen name, and the listener receives it
        // rather than this screen opening anything.
        backing.privacyPolicy.onClick.subscribe(tracker, _ => eventStream.push(new ScreenEventOpenUrl(
          "http://partner.example/service/privacy.html", baseScreenName
        )));
      }
      
      /// <summary>
      /// A stored close action is run and cleared, and the press is reported as handled. Otherwise
      /// the base decides.
      /// </summary>
      public override bool handleBack() {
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
