/*
 * Variant of the about screen that adds a legal info binding. Its Init forwards the binding's URL
 * requests to the screen event stream as open-URL events tagged with this screen's base name.
 */
using System;
using Assets.Code.Screens;
using Assets.Code.Screens.Events;
using Assets.modules.legal_gates;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine.UI;
using UnityEngine;
using F = com.beltelor.TLPLib.Functional.F;

namespace Code.Screens {
  using com.beltelor.TLPLib.Reactive;
  public class AboutScreenEltanix : AboutScreen {
    [SerializeField, NotNull] private RalletecLegalInfoBinding legalInfoBinding;

    public override OneOf<AboutScreenFKR, AboutScreenEltanix, AboutScreenWelvetec> asSubtype => this;

    public class Init : AboutScreen.Init {
      private readonly RalletecLegalInfoBinding.Init infoBinding;

      /// <summary>
      /// Back first closes an open legal popup and returns true to report it handled; when no popup
      /// is showing it returns false and changes nothing.
      /// </summary>
      public override Boolean handleBack() {
        var result = infoBinding.popupActive.value;
        if (result)
          infoBinding.disablePopup.push(F.unit);
        return result;
      }

      public Init(
        AboutScreenEltanix backing, IObserver<ScreenEvent> eventStream
      ) : base(backing, eventStream) {
        infoBinding = new RalletecLegalInfoBinding.Init(
          backing.legalInfoBinding,
          url => eventStream.push(new ScreenEventOpenUrl(url, baseScreenName))
        );
      }
    }
  }
}
