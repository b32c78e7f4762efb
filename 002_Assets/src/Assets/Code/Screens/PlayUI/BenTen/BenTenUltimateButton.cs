/*
 * Drives the ultimate-ability button in the play UI. Init derives a full-and-enabled flag from the
 * ability fill stream and an external enabled flag. It builds a PlayUIButton bound to the button
 * object and the zero key, then updates the fill image and the tint from those streams.
 * Subscriptions live in a tracker that Dispose releases.
 */
using System;
using com.beltelor.ObroVia.Components.Controller;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.unity_serialization;
using com.beltelor.TLPLib.validations;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using ReadonlyWG = com.beltelor.TLPLib.Reactive.Readonly<float>;
using static Assets.Code.Screens.PlayUI.PlayUI;
namespace Assets.Code.Screens.PlayUI.BenTen {
using com.beltelor.TLPLib.Reactive;
public class BenTenUltimateButton : MonoBehaviour {
  [SerializeField, NotNull] UIClickForwarder _button;
  [SerializeField, NonEmpty, NotNull] Image[] _imagesToTint;
  [SerializeField, NotNull] Image _ultimateFill;

  public class Init : IDisposable {
    public readonly PlayUIButton button;
    readonly DisposableTracker tracker = new DisposableTracker();

    public Init(
      BenTenUltimateButton backing, IObservable<float> abilityBarFill, IRxVal<bool> enabled, MonoBehaviour mono
    ) {
      // The fill counts as full at 1 or above, the flag starts false until a fill arrives, and the
      // result is ANDed with enabled. For example, fill 1.2 with enabled true gives true.
      var fullAndEnabled = abilityBarFill.map(a => a >= 1f).toRxVal(false).zip(enabled, F.and2);
      button = new PlayUIButton(
        mono, new[] { backing._button.gameObject }, new[] { InputController.playerActions.zeroKey }, 
        cancelIf: () => fullAndEnabled.value
      );

      // The gauge is drawn at 80% of the fill, so a fill of 0.5 shows 0.4 and a full bar shows
      // 0.8.
      abilityBarFill.subscribe(tracker, fill => backing._ultimateFill.fillAmount = fill * 0.8f);
      fullAndEnabled.subscribe(tracker, isFull => {
        foreach (var c in backing._imagesToTint) {
          // Only alpha changes: full and enabled gives opacity 1, anything else gives 0.5, and
          // each image keeps its own RGB.
          c.color = c.color.withAlpha(isFull ? 1 : 0.5f);
        }
      });
    }

    public void Dispose() { tracker.Dispose(); }
  }
}
}
