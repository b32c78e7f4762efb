namespace Assets.Code.Init {
  /// <summary>
  /// The player's saved game state as the analytics events of the game see it; one is made when
  /// the game starts and handed to every part that reports.
  /// </summary>
  public class GamePrefs {
    public override string ToString() => nameof(GamePrefs);
  }
}
