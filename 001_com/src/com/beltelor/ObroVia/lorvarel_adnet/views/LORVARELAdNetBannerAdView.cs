using UnityEngine;

namespace com.beltelor.ObroVia.lorvarel_adnet.views {
  public class LORVARELAdNetBannerAdView : LORVARELAdNetAdView {
    /// <summary>
    /// Set in the inspector; if left unset it stays at zero seconds.
    /// </summary>
    [SerializeField] private float _showNextBannerAfterXSec;

    /// <summary>
    /// How much time to wait before showing next banner.
    /// </summary>
    public float showNextBannerAfterXSec { get { return _showNextBannerAfterXSec; } }
  }
}
