namespace Assets.Code.Configuration {
  /// <summary>
  /// How a game with two worlds A and B shows them: only one of them, or both in either order,
  /// optionally with both unlocked from the start.
  /// </summary>
  public enum WorldsDisplayMode {
    OnlyA,
    OnlyB,
    AThenB,
    BThenA,
    AThenBUnlocked,
    BThenAUnlocked
  }
}
