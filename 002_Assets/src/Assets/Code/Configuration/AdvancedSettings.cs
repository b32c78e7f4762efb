/*
 * Holds the fuel settings read from config: a fuel cap, a wait time as a Duration and a
 * free-refills flag. The static parser builds one from the keys max-fuel, fuel-wait-seconds and
 * free-refills.
 */
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Data;

namespace Assets.Code.Configuration {
  public struct AdvancedSettings {
    public readonly int maxFuel;
    public readonly Duration fuelWait;
    public readonly bool freeRefills;

    public AdvancedSettings(int maxFuel, Duration fuelWait, bool freeRefills) {
      this.maxFuel = maxFuel;
      this.fuelWait = fuelWait;
      this.freeRefills = freeRefills;
    }

    public override string ToString() {
      return
        "AdvancedSettings[" +
        "maxFuel: " + maxFuel + ", " +
        "fuelWait: " + fuelWait + ", " +
        "freeRefills: " + freeRefills + ", " +
        "]";
    }

    public static readonly Config.Parser<object, AdvancedSettings> parser =
      Config.configParser.flatMapTry(
        (_, cfg) => new AdvancedSettings(
          cfg.getInt("max-fuel"),
          Duration.fromSeconds(cfg.getInt("fuel-wait-seconds")),
          cfg.getBool("free-refills")
        )
      );
  }
}
