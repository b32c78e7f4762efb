using Assets.Code.Cars.Customizable;
using Assets.Code.Models;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Lottery {
  /// <summary>The car a lottery box reveals, with the price of one more car under it.</summary>
  public class CarButtonLottery : CarSpritesDisplay {
    [SerializeField, NotNull] Text _price;

    public void setModel(CarsSkinModel car, int price, CarMaterialFactory carMaterialFactory) {
      setCarWithCurrentParts(car, carMaterialFactory);
      _price.text = price.ToString();
    }
  }
}
