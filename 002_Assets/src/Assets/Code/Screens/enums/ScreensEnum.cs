namespace Assets.Code.Screens.enums {
  /// <summary>Every screen the game can show; the names are the analytics screen names.</summary>
  public enum ScreensEnum {
    Loading,
    Start,
    CarSelect,
    LevelSelect,
    WorldSelect,
    WorldUnlock,
    NoAds,
    Play,
    LevelFinished,
    ParentalGate,
    Settings,
    About,
    MoreGames,
    FinishedAllLevels,
    BuyBox,
    Shop,
    WeaponsUpgrade,
    PonyCustomize,
    DailyReward,
    Lottery,
    PuzzleSolve,
    MiniGames,
    MiniGamePuzzle,
    MiniGameMemory,
    MiniGameMatchShapes,
    MiniGameColoring,
    MiniGameColoringBook,
    MiniGameBalloonPopping
  }
}
