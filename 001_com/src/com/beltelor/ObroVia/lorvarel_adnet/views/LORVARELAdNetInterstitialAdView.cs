/*
 * Interstitial ad view that extends the base ad view with inspector-set timings, an exit button, a
 * background binding and a countdown timer. The timings cover appearing, showing and closing, and
 * default to one, three and one second. The timer is a parent object, a text and a circle image.
 * Every part is exposed only through read-only properties, so other code reads the configuration
 * and cannot reassign it.
 */
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Data;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace com.beltelor.ObroVia.lorvarel_adnet.views {
  public class LORVARELAdNetInterstitialAdView : LORVARELAdNetAdView {
    /// <summary>
    /// These initializers only set defaults for new components; values saved in the inspector
    /// replace them.
    /// </summary>
    [SerializeField] private Duration _interstitialAppearIn = 1.second();
    [SerializeField] private Duration _interstitialShowFor = 3.seconds();
    [SerializeField] private Duration _interstitialCloseIn = 1.second();
    [SerializeField, NotNull] private UIClickForwarder _exitButton;
    [SerializeField, NotNull] private LORVARELAdNetInterstitialBackgroundBinding _interstitialBackground;
    [SerializeField, NotNull] private GameObject _timerParent;
    [SerializeField, NotNull] private Text _timerText;
    [SerializeField, NotNull] private Image _timerCircle;

    public UIClickForwarder exitButton { get { return _exitButton; } }

    public LORVARELAdNetInterstitialBackgroundBinding interstitialBackground {
      get { return _interstitialBackground; }
    }

    public GameObject timerParent { get { return _timerParent; } }
    public Text timerText { get { return _timerText; } }
    public Image timerCircle { get { return _timerCircle; } }
    public Duration interstitialAppearIn { get { return _interstitialAppearIn; } }
    public Duration interstitialShowFor { get { return _interstitialShowFor; } }
    public Duration interstitialCloseIn { get { return _interstitialCloseIn; } }
  }
}
