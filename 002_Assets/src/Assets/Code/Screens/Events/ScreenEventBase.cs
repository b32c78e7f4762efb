namespace Assets.Code.Screens.Events {
  /// <summary>
  /// Something a screen tells the game through the event stream; every event is a subclass beside
  /// this file.
  /// </summary>
  public abstract class ScreenEvent {
  }
}
