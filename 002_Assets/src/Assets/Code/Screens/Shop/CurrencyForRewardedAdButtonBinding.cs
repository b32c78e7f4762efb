/*
 * Holds the serialized parts of the rewarded-ad currency button: a click forwarder, a toggle
 * binding for its enabled state, and two reward labels. BuyCoinsDialogBinding.Init sets both
 * labels to the same amount and drives the button from ad availability.
 */
namespace Assets.Code.Screens.Shop {
using JetBrains.Annotations;
using com.beltelor.TLPLib.Binding;
using com.beltelor.TLPLib.Components;
using UnityEngine;
using UnityEngine.UI;

public class CurrencyForRewardedAdButtonBinding : MonoBehaviour {
  [SerializeField, NotNull] UIClickForwarder _clickForwarded;
  [SerializeField, NotNull] ToggleBinding _buttonToggle;
  [SerializeField, NotNull] Text _currencyRewardOnEnabled;
  [SerializeField, NotNull] Text _currencyRewardOnDisabled;

  public UIClickForwarder clickForwarded => this._clickForwarded;

  public ToggleBinding buttonToggle => this._buttonToggle;

  public Text currencyRewardOnEnabled => this._currencyRewardOnEnabled;

  public Text currencyRewardOnDisabled => this._currencyRewardOnDisabled;
}
}
