namespace Assets.Code.Screens {
  /// <summary>Marks screens in the history; a back press can check whether the history holds one.</summary>
  public enum ScreenTag {
    /// <summary>
    /// First, so it is the default tag that ScreenTags gives the buy box screen: the lottery's back
    /// press skips over it.
    /// </summary>
    carMenu,
    navigateBack
  }
}
