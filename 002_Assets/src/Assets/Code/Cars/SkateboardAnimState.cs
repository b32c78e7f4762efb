namespace Assets.Code.Cars {
  /// <summary>What the skateboarder is doing, as the skateboard's animation shows it.</summary>
  public enum SkateboardAnimState {
    Riding,
    Jumping,
    Falling,
    Spinning,
    SpinningFaster,
    SpinningMuchFaster,
    KnockedDown
  }
}
