/*
 * Forwards shown, clicked and closed ad events to one subscribed callback. Subscribing again
 * replaces the previous callback, and until the first subscription each event is logged as an
 * error.
 */
using com.beltelor.TLPLib.Logger;

namespace com.beltelor.ObroVia.AdNetworks {
  public class SingleSubscriberAdEventListeners {
    static readonly ReportAdEvents defaultReport = evt => 
      Log.d.error($"{nameof(SingleSubscriberAdEventListeners)}.{nameof(report)}({evt}) called when nobody subscribed to it");

    ReportAdEvents report = defaultReport;
    public void shown() => report(AdEvent.Shown);
    public void clicked() => report(AdEvent.Clicked);
    public void closed() => report(AdEvent.Closed);
    
    public void subscribe(ReportAdEvents report) => this.report = report;
  }
  
  public static class ReportAdEvents_ {
    public static readonly ReportAdEvents empty = _ => {};
  }
}
