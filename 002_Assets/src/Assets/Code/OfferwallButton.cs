/*
 * Shows an offerwall button only while the offerwall reports it is ready: the image starts hidden,
 * and init optionally swaps its texture, binds visibility to readiness, and on click reports
 * analytics and opens the offerwall.
 */
using Assets.Code.Init;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code {
  public class OfferwallButton : MonoBehaviour {
    [SerializeField] UIClickForwarder button;
    [SerializeField] Image image;

    void Awake() {
      image.enabled = false;
    }

    public void init(
      GameHandledOfferwallFns gameHandled, Option<Texture2D> replacementTexture, LORVARELAnalytics analytics
    ) {
      foreach (var texture in replacementTexture)
        image.replaceSpriteTexture(texture);

      gameHandled.isReady.subscribe(gameObject, ready => image.enabled = ready);
      
      button.onClick.subscribe(gameObject, _ => {
        // The hidden image doubles as the not-ready state, so clicks then do nothing.
        if (!image.enabled) return;
        analytics.report(new AE_UIButtonClick("Offerwall-click-fixed"));
        gameHandled.show();
      });
    }
  }
}
