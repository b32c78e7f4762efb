using Assets.Code.Cars.Customizable;
using Assets.Code.Models;
using com.beltelor.TLPLib.Data.typeclasses;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Lottery {
  /// <summary>
  /// The car shown in an opened lottery box, with the coins it costs to buy it there.
  /// </summary>
  public class CarButtonLottery : CarSpritesDisplay {
    [SerializeField, NotNull] Text _price;

    /// <summary>Shows the car with its current parts and its price.</summary>
    public void setModel(CarsSkinModel model, int price, CarMaterialFactory carMaterialFactory) {
      _price.text = Str.s(price);
      setCarWithCurrentParts(model, carMaterialFactory);
    }
  }
}
