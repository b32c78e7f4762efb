using Assets.Code.Configuration;

namespace Assets.Code.Cars.Customizable {
  /// <summary>A car part in a color, whatever kind of part it is.</summary>
  public interface CarPartModel {
    CarPartBinding binding { get; }
    float getCoinPrice(BaseCarPartPrice baseCoinPrice);
    void unlockPermanentlyForAllCars();
  }
}
