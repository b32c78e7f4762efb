using com.beltelor.TLPLib.Functional;

namespace Code.Blocks {
  /// <summary>
  /// The level an upgrade is at: its index (0 = never upgraded), what it gives now and the price
  /// of the next level, none when it is at the top.
  /// </summary>
  public struct UpgradableLevel<Data> {
    public readonly int levelIndex;
    public readonly Data data;
    public readonly Option<int> priceOpt;

    public UpgradableLevel(int levelIndex, Data data, Option<int> priceOpt) {
      this.levelIndex = levelIndex;
      this.data = data;
      this.priceOpt = priceOpt;
    }

    public override string ToString() =>
      $"{nameof(UpgradableLevel<Data>)}({nameof(levelIndex)}: {levelIndex}, {nameof(data)}: {data}, {nameof(priceOpt)}: {priceOpt})";
  }
}
