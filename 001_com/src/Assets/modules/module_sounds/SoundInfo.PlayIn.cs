namespace Assets.modules.module_sounds {
  public partial class SoundInfo {
    public partial struct PlayIn {
      /// <summary>Play in whatever scene is active when the sound starts.</summary>
      public struct ActiveScene { }
      /// <summary>Keep playing across scene loads.</summary>
      public struct AllScenes { }
    }
  }
}
