using com.beltelor.TLPLib.Components;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens {
  /// <summary>The banner on the world select screen that offers all the game's content, ads removal included.</summary>
  public class BuyAllBanner : MonoBehaviour {
    [SerializeField, NotNull] UIClickForwarder _clickForwarder;
    /// <summary>The part that says buying also removes the ads.</summary>
    [SerializeField] GameObject _noAds;

    public UIClickForwarder clickForwarder => _clickForwarder;

    /// <summary>Once ads are gone, the banner stops offering their removal.</summary>
    public void disableNoAds() {
      if (_noAds) _noAds.SetActive(false);
    }
  }
}
