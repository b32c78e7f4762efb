/*
 * Events that an on-screen ad reports through ReportAdEvents.
 */
namespace com.beltelor.ObroVia.AdNetworks {
  public enum AdEvent : byte { Shown, Clicked, Closed }
}
