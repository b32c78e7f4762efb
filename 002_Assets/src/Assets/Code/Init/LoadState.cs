namespace Assets.Code.Init {
  /// <summary>Where the screens part is in loading a level; it holds no value of its own yet.</summary>
  public struct LoadState {
    public override string ToString() => nameof(LoadState);
  }
}
