namespace Assets.Code.Init {
  /// <summary>Stages of the game's start after the main scene is loaded, reported with their timing.</summary>
  public enum InitStageName {
    MiscInit
  }
}
