namespace Assets.Code.Screens.Shop {
using JetBrains.Annotations;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.unity_serialization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// View for one currency pack, filled from the IAP at the same index in the dialog's button list.
/// </summary>
public class BuyCurrencyButton : MonoBehaviour {
  [SerializeField, NotNull] UIClickForwarder _button;
  [SerializeField, NotNull] Text _amount;
  [SerializeField, NotNull] Text _price;
  [SerializeField, NotNull] Text _additionalCurrencyForFree;
  /// <summary>
  /// Optional; when it is empty, no-ads handling is skipped for this button.
  /// </summary>
  [SerializeField, NotNull] UnityOptionTransform _noAdsIconOpt;

  public UIClickForwarder button => this._button;

  public Text amount => this._amount;

  public Text price => this._price;

  public Text additionalCurrencyForFree => this._additionalCurrencyForFree;

  public UnityOptionTransform noAdsIconOpt => this._noAdsIconOpt;
}
}
