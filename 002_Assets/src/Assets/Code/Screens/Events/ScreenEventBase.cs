namespace Assets.Code.Screens.Events {
  /// <summary>
  /// Something a screen tells the game through the event stream. The game reacts to the nested
  /// cases itself; every other event is a subclass beside this file.
  /// </summary>
  public abstract class ScreenEvent {
    /// <summary>Start playing in the world with this index.</summary>
    public sealed class StartGame : ScreenEvent {
      public readonly int worldIndex;

      public override string ToString() => $"{nameof(ScreenEvent)}.{nameof(StartGame)}({nameof(worldIndex)}: {worldIndex})";
    }

    /// <summary>Continue the level that was just lost.</summary>
    public sealed class Revive : ScreenEvent {
      public override string ToString() => $"{nameof(ScreenEvent)}.{nameof(Revive)}";
    }

    /// <summary>Go on to the next level.</summary>
    public sealed class NextLevel : ScreenEvent {
      public override string ToString() => $"{nameof(ScreenEvent)}.{nameof(NextLevel)}";
    }
  }
}
