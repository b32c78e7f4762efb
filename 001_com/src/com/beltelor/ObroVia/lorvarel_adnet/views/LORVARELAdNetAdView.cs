/*
 * Base view for ad overlays that holds the inspector-assigned canvas, download button and image.
 * On Awake it hides the canvas and keeps the canvas object alive across scene loads.
 */
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.Interfaces;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace com.beltelor.ObroVia.lorvarel_adnet.views {
  public abstract class LORVARELAdNetAdView : MonoBehaviour, IMB_Awake {
    [SerializeField, NotNull] private Canvas _canvas;
    [SerializeField, NotNull] private UIClickForwarder _downloadGameButton;
    [SerializeField, NotNull] private RawImage _image;

    public void Awake() {
      // The canvas starts hidden, so the ad is not visible until something activates it.
      _canvas.gameObject.SetActive(false);
      DontDestroyOnLoad(_canvas.gameObject);
    }

    public Canvas canvas { get { return _canvas; } }
    public UIClickForwarder downloadGameButton { get { return _downloadGameButton; } }
    public RawImage image { get { return _image; } }
  }
}
