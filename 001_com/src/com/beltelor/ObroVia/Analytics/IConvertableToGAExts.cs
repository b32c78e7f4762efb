/*
 * Submits an analytics object to a Google Analytics client through each conversion interface it
 * implements.
 */
using com.beltelor.GoogleAnalytics;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Analytics {
  public static class IConvertableToGAExts {
    /// <summary>
    /// Each check casts with as, which gives null when the interface is not implemented, and
    /// iterates F.opt of the result; an object implementing several of these interfaces is
    /// submitted once per matching form, in this order: events, event lists, app view, timing,
    /// timing lists.
    /// </summary>
    public static void submit(this IConvertableToGA convertable, IGAClient client) {
      foreach (var evt in F.opt(convertable as IConvertableToGAEvent))
        client.Event(evt.toGA());
      foreach (var evt in F.opt(convertable as IConvertableToGAEvents))
      foreach (var gaEvent in evt.toGA())
        client.Event(gaEvent);
      foreach (var view in F.opt(convertable as IConvertableToGAAppView))
        client.AppView(view.toGA());
      foreach (var timing in F.opt(convertable as IConvertableToGATiming))
        client.Timing(timing.toGA());
      foreach (var timing in F.opt(convertable as IConvertableToGATimings))
      foreach (var gaTiming in timing.toGA())
        client.Timing(gaTiming);
    }
  }
}
