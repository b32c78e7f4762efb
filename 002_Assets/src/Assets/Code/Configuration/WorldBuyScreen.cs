/*
 * Holds the coin price for buying a world. The price is unsigned, so it cannot be negative, and it
 * is read-only once constructed.
 */
namespace Assets.Code.Configuration {
  public struct WorldBuyScreen {
    public readonly uint worldCoinPrice;

    public WorldBuyScreen(uint worldCoinPrice) {
      this.worldCoinPrice = worldCoinPrice;
    }

    public override string ToString() {
      return
        "WorldBuyScreen[" +
        "worldCoinPrice: " + worldCoinPrice + ", " +
        "]";
    }
  }
}
