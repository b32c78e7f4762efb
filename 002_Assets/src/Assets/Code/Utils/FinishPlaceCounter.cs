/*
 * Shows a sprite for the player's finishing place once the race-finish stream emits, keeping the
 * image hidden until then.
 */
using Assets.Code.Models;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.validations;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Utils {
  public class FinishPlaceCounter : MonoBehaviour {
    [SerializeField, NotNull] Image image;
    [SerializeField, NotNull, NonEmpty] Sprite[] numbers;

    public void init(IObservable<FinishData> onRCFinished) {
      // The image stays hidden until a place arrives.
      image.gameObject.SetActive(false);

      onRCFinished.subscribe(gameObject, place => {
        // Places count from 1, so place 1 picks numbers[0]; the body runs only for what get
        // yields.
        foreach (var sprite in numbers.get(place.place.toIntClamped() - 1)) {
          image.sprite = sprite;
          image.gameObject.SetActive(true);
          if (Log.d.isDebug()) Log.d.debug($"FinishPlaceCounter finished place: [{place}]");
        }
      });
    }
  }
}
