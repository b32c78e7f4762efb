/*
 * Serializable holder of two prefabs that creates promotional UI on demand. showBubble adds a
 * floating bubble only when the given API reports cross-promotion available, and clicking it
 * removes the bubble and opens the cross-promotion. OfferwallInit instantiates the offerwall
 * button hidden and wires its click to show the offerwall and forward the result.
 * enableButtonIfOfferwallAvailable then shows the button only while an offerwall is available.
 */
using System;
using com.beltelor.ObroVia.beltarix;
using com.beltelor.TLPLib.Components.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Bindings {
  [Serializable]
  public class BeltarixItems {
    [SerializeField, NotNull] private FloatingBubble _bubblePrefab;
    [SerializeField, NotNull] private GameObject _offerwallPrefab;

    private FloatingBubble bubble;

    public void showBubble(IBeltarixAPI beltarixApi, Transform parent) {
      // Destroys any earlier bubble first so repeated calls don't stack bubbles.
      hideBubble();

      if (beltarixApi.isCrossPromoAvailable()) {
        bubble = UnityEngine.Object.Instantiate(_bubblePrefab, parent);

        bubble.uiClick().subscribe(
            bubble.gameObject.asDisposableTracker(),
            _ => {
              hideBubble();
              beltarixApi.showCrossPromo();
            }
        );
      }
    }

    public void hideBubble() {
      if (bubble) UnityEngine.Object.Destroy(bubble.gameObject);
    }

    public class OfferwallInit {
      private readonly IBeltarixOfferWall beltarixOfferWall;
      private readonly GameObject instance;

      public OfferwallInit(BeltarixItems backing, IBeltarixOfferWall beltarixOfferWall, Transform parent,
        Act<BeltarixApi.FyberResult> offerwallResult
      ) {
        this.beltarixOfferWall = beltarixOfferWall;
        this.instance = UnityEngine.Object.Instantiate(backing._offerwallPrefab, parent);

        instance.uiClick().subscribe(
          instance.gameObject.asDisposableTracker(),
          _ => {
            beltarixOfferWall.showOfferWall().onComplete(offerwallResult);
          }
        );

        // Starts hidden; enableButtonIfOfferwallAvailable must be called to show it.
        instance.SetActive(false);
      }

      public void enableButtonIfOfferwallAvailable() {
        instance.SetActive(beltarixOfferWall.isOfferwallAvailable());
      }
    }
  }
}
