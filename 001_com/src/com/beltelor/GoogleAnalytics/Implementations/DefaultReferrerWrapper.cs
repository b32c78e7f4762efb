/*
 * Wraps another IGAClient so that each event, app view, item and timing hit is forwarded with a
 * referrer filled in, using the fixed default from construction whenever the hit carries none of
 * its own.
 */
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;

namespace com.beltelor.GoogleAnalytics.Implementations {
  class DefaultReferrerWrapper : IGAClient {
    readonly IGAClient underlying;
    readonly Option<GAReferrer> defaultReferrer;

    public DefaultReferrerWrapper(IGAClient underlying, GAReferrer defaultReferrer) {
      this.underlying = underlying;
      this.defaultReferrer = defaultReferrer.some();
    }

    public void Event(GAEvent data) {
      // The hit's own referrer is checked first via ||, so an explicit referrer wins and the
      // default only fills a gap.
      underlying.Event(data.withReferrer(data.referrer || defaultReferrer));
    }

    public void AppView(GAAppView data) {
      underlying.AppView(data.withReferrer(data.referrer || defaultReferrer));
    }

    public void Item(GAItem data) {
      underlying.Item(data.withReferrer(data.referrer || defaultReferrer));
    }

    public void Timing(GATiming data) {
      underlying.Timing(data.withReferrer(data.referrer || defaultReferrer));
    }
  }
}
