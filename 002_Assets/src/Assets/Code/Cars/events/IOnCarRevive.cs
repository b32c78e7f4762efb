namespace Assets.Code.Cars.events {
  /// <summary>Something in a level that is told when the player's car is revived.</summary>
  public interface IOnCarRevive {
    void onRevive();
  }
}
