/*
 * Binds one game entry in a vertical list. The MonoBehaviour holds the serialized parts, and Init
 * fills them with a name and with a logo loaded from a texture future, then keeps the new-game and
 * install badges in step with reactive flags. The backing object, the logo loader and every
 * subscription are registered in one tracker, so disposing the Init releases them together.
 */
using System;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.ui;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.unity_serialization;
using JetBrains.Annotations;
using Smooth.Dispose;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using ReadonlyWG = com.beltelor.TLPLib.Reactive.Readonly<float>;
namespace Assets.Code.Screens.MoreGames {
public class GamePlaceBinding : MonoBehaviour {
  [SerializeField, NotNull] ImageFromWWW _image;
  [SerializeField, NotNull] UIClickForwarder _click;
  [SerializeField, NotNull] UnityOptionText text;
  [SerializeField, NotNull] GameObject newGameBadge;
  [SerializeField, NotNull] UnityOptionGameObject installBadge;
  [SerializeField, NotNull] RectTransform rect;

  public ImageFromWWW image { get { return _image; } }

  public class Init : DynamicVerticalLayout.IElementView, IDisposable {
    public readonly ImageFromWWW.Init gameLogo;
    readonly GamePlaceBinding backing;
    readonly DisposableTracker tracker;
    public GameObject gameObject { get { return backing.gameObject; } }
    public Transform transform { get { return backing.transform; } }
    public RectTransform rectTransform { get { return backing.rect; } }

    public Init(
      IDisposable<GamePlaceBinding> backingD, Future<Texture2D> textureFtr, string name,
      IRxRef<bool> newGameRx, IRxVal<bool> showInstallBadge, Act<Future<Texture2D>> openGame
    ) {
      tracker = new DisposableTracker();
      // The backing value is read before the disposable wrapper is handed to the tracker, which
      // then owns it.
      backing = backingD.value;
      tracker.track(backingD);
      gameLogo = new ImageFromWWW.Init(backing.image, textureFtr);
      // The text is optional. With no text component the loop runs zero times and the name is not
      // shown.
      foreach (var t in backing.text.value)
        t.text = name;
      tracker.track(gameLogo);
      // The new-game badge shows only when the game is new and the install badge is hidden. For
      // example, new true with install true gives false, so the new badge yields to the install
      // badge.
      newGameRx.zip(showInstallBadge, (isNew, _showInstallBadge) => isNew && !_showInstallBadge)
        .subscribe(tracker, backing.newGameBadge.SetActive);
      backing._click.onClick.subscribe(
        tracker,
        _ => {
          // Clearing the new flag on click also hides the new-game badge through the zip
          // subscription above.
          newGameRx.value = false;
          // The logo's texture future is passed on, so the opener can reuse the texture that was
          // already requested.
          openGame(gameLogo.textureFtr);
        }
      );
      // The install badge is optional. Without one, the install flag is not subscribed here at
      // all.
      foreach (var gameObject in backing.installBadge.value) {
        showInstallBadge.subscribe(tracker, gameObject.SetActive);
      }
    }

    public void Dispose() { tracker.Dispose(); }
  }
}
}
