/*
 * Shows a detail popup for one cross-promoted game. Init fills the popup's texts, icon and promo
 * images from the given settings, wires the download and open buttons, then shows the popup.
 * Disposing the Init releases every subscription and promo image it tracked and hides the popup.
 * Both buttons share one click handler, which either opens the installed app or opens the game URL
 * with a tracking query added, and then reports an analytics event.
 */
using System;
using System.Collections.Generic;
using Assets.Code.Screens.MoreGames;
using JetBrains.Annotations;
using com.beltelor.TLPLib.validations;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.Data;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Data.typeclasses;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Platform;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Components;

namespace Assets.Code.Screens.MoreGames {
  using com.beltelor.TLPLib.Reactive;
  public class SelectedGamePopup : MonoBehaviour {
    [SerializeField, NotNull]
    ImageFromWWW selectedImageFromWww;
    [SerializeField, NotNull]
    ImageFromWWW icon;
    [SerializeField, NonEmpty, NotNull]
    List<ImageFromWWW> extraImages;
    [SerializeField, NotNull]
    UIClickForwarder downloadButton;
    [SerializeField, NotNull]
    UIClickForwarder openButton;
    [SerializeField, NotNull, FormerlySerializedAs("closeButton")]
    UIClickForwarder _closeButton;
    [SerializeField, NotNull]
    Text gameName, tagLine, description;

    /// <summary>
    /// Close clicks are only exposed here, so the owner decides what closing does.
    /// </summary>
    public IObservable<Unit> closeButton { get { return _closeButton.onClick; } }

    public class Init : IDisposable {
      /// <summary>
      /// Owns every click subscription and PromoImage created in the constructor, so Dispose
      /// releases them all together.
      /// </summary>
      readonly DisposableTracker dt = new DisposableTracker();
      public readonly LORVARELMoreGamesScreen.BackButtonBehavior backBehavior;
      readonly SelectedGamePopup backing;

      public Init(
        SelectedGamePopup backing, XPromoGridButtonStatefulSettings statefulButtonSetting,
        Future<Texture2D> iconTexture, LORVARELMoreGamesScreen.BackButtonBehavior backBehavior,
        LORVARELAnalytics analytics
      ) {
        this.backing = backing;
        this.backBehavior = backBehavior;
        var buttonSetting = statefulButtonSetting.gridButtonSettings;
        var isInstalled = statefulButtonSetting.isInstalled;
        var packageManager = PlatformPackageManager.packageManager;
        // Only one of the two buttons is shown, chosen by the install state at construction. The
        // click handler uses this same captured value and never checks the install state again.
        backing.openButton.gameObject.SetActive(isInstalled);
        backing.downloadButton.gameObject.SetActive(!isInstalled);

        backing.downloadButton.onClick.join(backing.openButton.onClick)
        .subscribe(
          dt, _ => {
            var queryPart =
              GooglePlayTracking.queryStringPart(
                GeneratedBuildInfo.productShortName, "xpromo_window"
              );
            var bundleId = buttonSetting.bundleIdentifier;
            if (isInstalled) {
              var opened = packageManager.openApp(bundleId);
              // Each error from openApp is logged, and the analytics event below is still
              // reported.
              foreach (var error in opened) {
                Log.d.error($"{nameof(SelectedGamePopup)}.{nameof(Init)}|{error}");
              }
            } else {
              // The tracking part is added after "&", so it is appended to the query the game URL
              // already carries.
              Application.OpenURL(
                $"{buttonSetting.gameUrl.s()}&{queryPart.s()}"
              );
            }
            analytics.report(
              new AE_XPromo_Game(
                isInstalled ? AE_XPromo_Game.Kind.opened_game : AE_XPromo_Game.Kind.downloaded_game,
                bundleId
              )
            );
          }
        );

        // Text
        backing.gameName.text = buttonSetting.name;
        backing.tagLine.text = buttonSetting.tagLine;
        backing.description.text = buttonSetting.description;

        new ImageFromWWW.Init(backing.icon, iconTexture).forSideEffects();

        // With no promo URLs, the large image and the extra slots are left as they are.
        if (buttonSetting.promoImageUrls.Length > 0) {
          void changePromoImage(PromoImage promo) {
            new ImageFromWWW.Init(backing.selectedImageFromWww, promo.main.strict.asNonCancellable().dropError()).forSideEffects();
          }
          // Runs over whichever is shorter, the URLs or the slots. With 5 URLs and 3 slots, only
          // the first 3 promos are shown.
          for (var i = 0; i < buttonSetting.promoImageUrls.Length && i < backing.extraImages.Count; i++) {
            var promo = new PromoImage(i.s(), buttonSetting.promoImageUrls[i]);
            dt.track(promo);
            var image = new ImageFromWWW.Init(backing.extraImages[i], promo.thumbnail.asNonCancellable().dropError());
            // The first promo starts out as the large image. Clicking any thumbnail later swaps in
            // that promo's main image.
            if (i == 0) changePromoImage(promo);
            image.backing.gameObject.uiClick().subscribe(dt, _ => changePromoImage(promo));
            backing.extraImages[i].gameObject.SetActive(true);
          }
          // Hides slots that have no URL. With 2 URLs and 3 slots, the third slot is hidden. With
          // more URLs than slots, this loop does nothing.
          for (var i = buttonSetting.promoImageUrls.Length; i < backing.extraImages.Count; i++) {
            // Extra images aren't given
            backing.extraImages[i].gameObject.SetActive(false);
          }
        }

        // The popup is shown only after its content and subscriptions are set up.
        backing.gameObject.SetActive(true);
      }

      public void Dispose() {
        dt.Dispose();
        backing.gameObject.SetActive(false);
      }
    }
  }
}
