namespace unity_setting_handles {
  /// <summary>The tags set up in the project's tag manager.</summary>
  public static class Tags {
    public const string
      Untagged = "Untagged",
      Finish = "Finish",
      Targetable = "Targetable",
      fire = "fire",
      mud = "mud",
      skateboard_obstacle = "skateboard_obstacle",
      event_start = "event_start",
      event_end = "event_end";
  }
}
