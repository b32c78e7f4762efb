namespace com.beltelor.ObroVia.AdNetworks.waterfall_controller {
  /// <summary>
  /// One waterfall entry's place in the current cycle: not tried yet, being fetched or holding an
  /// ad, or used up until the next reset.
  /// </summary>
  public enum AdWaterfallState : byte { Initial, Ongoing, Consumed }
}
