using com.beltelor.TLPLib.Components;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.CarCustomization {
  /// <summary>
  /// One item in the part list of the customization screen: the part's look, or nothing for an
  /// empty slot, with its lock and price and whether it is on the car.
  /// </summary>
  public class CarPartListItem : MonoBehaviour {
    [SerializeField, NotNull] Transform _iconParent;
    [SerializeField, NotNull] UIClickForwarder _click;
    [SerializeField, NotNull] GameObject _locked, _equipped, _picked, _empty;
    [SerializeField, NotNull] Text _price;

    public Transform iconParent => _iconParent;
    public UIClickForwarder click => _click;

    /// <summary>
    /// The price shows only on a locked part. Equipped: the part is on the car; picked: it is the
    /// item the player clicked last.
    /// </summary>
    public void show(bool locked, int price, bool equipped, bool picked, bool empty) {
      _locked.SetActive(locked);
      _price.gameObject.SetActive(locked);
      _price.text = price.ToString();
      _equipped.SetActive(equipped);
      _picked.SetActive(picked);
      _empty.SetActive(empty);
    }
  }
}
