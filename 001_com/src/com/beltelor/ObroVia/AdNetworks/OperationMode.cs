namespace com.beltelor.ObroVia.AdNetworks {
  /// <summary>
  /// Which ads the game may show. Stored as its byte value (see
  /// LORVARELAdsInitializer.operationModeRW).
  /// </summary>
  public enum OperationMode : byte { AllAds, NoAds }
}
