using UnityEngine;

namespace com.beltelor.ObroVia.lorvarel_adnet.views {
  /// <summary>The backdrop shown behind a LORVAREL ad net interstitial.</summary>
  public class LORVARELAdNetInterstitialBackgroundBinding : MonoBehaviour { }
}
