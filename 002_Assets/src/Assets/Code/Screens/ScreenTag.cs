namespace Assets.Code.Screens {
  /// <summary>Marks screens in the history; a back press can check whether the history holds one.</summary>
  public enum ScreenTag {
    navigateBack
  }
}
