namespace com.beltelor.ObroVia.AdNetworks {
  /// <summary>
  /// Why an ad was not shown: CHECK - the network said it had no ad ready, EXCEPTION - showing it
  /// threw. FailCheck and FailException are the same two values under their analytics names.
  /// </summary>
  public enum AdShowFailure : byte {
    CHECK, EXCEPTION, general, unknown,

    FailCheck = CHECK,
    FailException = EXCEPTION
  }
}
