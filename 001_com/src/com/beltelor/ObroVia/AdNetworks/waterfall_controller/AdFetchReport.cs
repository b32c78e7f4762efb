namespace com.beltelor.ObroVia.AdNetworks.waterfall_controller {
  public enum AdFetchReportState : byte {
    Start, Delayed, Done, Fail, NoFill, AdExpired, IllegalStateSwitch
  }

  /// <summary>Reports a step of a network's ad fetch (see AdFetchReport_.create).</summary>
  public delegate void AdFetchReport(AdNetwork network, AdFetchReportState state);
}
