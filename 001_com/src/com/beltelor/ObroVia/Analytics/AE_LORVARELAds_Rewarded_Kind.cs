namespace com.beltelor.ObroVia.Analytics {
  /// <summary>Steps of a rewarded ad, as reported to Crunchy (see AE_LORVARELAds_Rewarded_Kind_).</summary>
  public enum AE_LORVARELAds_Rewarded_Kind : byte { ButtonRendered, ButtonClicked, FullView, PartialView }
}
