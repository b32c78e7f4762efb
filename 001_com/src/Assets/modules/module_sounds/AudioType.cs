namespace Assets.modules.module_sounds {
  /// <summary>Music and sounds are switched on and off separately (see AudioSettings).</summary>
  public enum AudioType : byte { Sound, Music }
}
