namespace Assets.Code.CarAnimations {
  /// <summary>An animation a car's Spine objects can play on a game event.</summary>
  public enum CarAnimationType : byte {
    Idle,
    Drive,
    Jump,
    Land,
    Crash,
    Win
  }

  /// <summary>Which of a car's Spine objects an animation is for.</summary>
  public enum CarSpineObjectType : byte {
    Body,
    Character
  }
}
