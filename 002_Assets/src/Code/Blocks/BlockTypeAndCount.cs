namespace Code.Blocks {
  /// <summary>How many blocks of one type, e.g. (stone, 3).</summary>
  public struct BlockTypeAndCount {
    public readonly BlockType type;
    public readonly int count;

    public BlockTypeAndCount(BlockType type, int count) {
      this.type = type;
      this.count = count;
    }
  }
}
