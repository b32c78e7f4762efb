/*
 * Prices unlocking a car from how much of a cooldown is left, and parses the cooldown and price
 * range from config. The price is found by turning the remaining time into a fraction of the full
 * cooldown and using that fraction to pick a point in the range.
 */
using System;
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Data;

namespace Assets.Code.Configuration {
  using com.beltelor.TLPLib.Data;
  [Serializable]
  public struct NewCarUnlockingModelCfg {
    public Duration carUnlockCooldown;
    public Range carUnlockPriceRange;

    public NewCarUnlockingModelCfg(Duration carUnlockCooldown, Range carUnlockPriceRange) {
      this.carUnlockCooldown = carUnlockCooldown;
      this.carUnlockPriceRange = carUnlockPriceRange;
    }

    public int carUnlockPrice(Duration timeRemaining) {
      // The float cast forces fractional division: with a 60000 ms cooldown and 15000 ms
      // remaining, the Percentage is 0.25. A zero cooldown divides by zero in float arithmetic
      // instead of throwing.
      return carUnlockPriceRange[new Percentage(timeRemaining.millis / (float) carUnlockCooldown.millis)];
    }

    public override string ToString() {
      return
        "NewCarUnlockingModelCfg[" +
        "carUnlockCooldown: " + carUnlockCooldown + ", " +
        "carUnlockPriceRange: " + carUnlockPriceRange +
        "]";
    }

    public static readonly Config.Parser<object, NewCarUnlockingModelCfg> parser =
      Config.configParser.flatMapTry(
        (_, cfg) => new NewCarUnlockingModelCfg(
          cfg.get("car-unlock-cooldown", Duration.configParser),
          cfg.getIRange("car-unlock-price-range")
        )
      );
  }
}
