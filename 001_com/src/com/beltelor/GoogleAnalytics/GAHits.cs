/*
 * Immutable hit objects for four Google Analytics hit types, each with an optional install
 * referrer. Every field is set once in the constructor. withReferrer returns a new hit with all
 * other fields copied, so a hit gets a referrer without the original changing.
 */
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.GoogleAnalytics {
  /// <summary>An event hit: category, action and label, as Google Analytics groups events.</summary>
  public class GAEvent {
    public readonly string category;
    public readonly string action;
    public readonly string eventLabel;
    public readonly Option<GAReferrer> referrer;

    /// <summary>
    /// Only category must be given; action and label default to null.
    /// </summary>
    public GAEvent(
      string category, string action = null, string eventLabel = null,
      Option<GAReferrer> referrer = default
    ) {
      this.category = category;
      this.action = action;
      this.eventLabel = eventLabel;
      this.referrer = referrer;
    }

    /// <summary>
    /// Replaces the referrer, even with an empty option, and keeps category, action and label as
    /// they are.
    /// </summary>
    public GAEvent withReferrer(Option<GAReferrer> referrer) =>
      new GAEvent(category, action, eventLabel, referrer);

    /// <summary>
    /// Null fields print as empty text in the interpolated string.
    /// </summary>
    public override string ToString() =>
      $"{nameof(GAEvent)}(category: {category}, action: {action}, label: {eventLabel}, referrer: {referrer})";
  }

  /// <summary>A screen view hit.</summary>
  public class GAAppView {
    public readonly string screenName;
    public readonly Option<GAReferrer> referrer;

    public GAAppView(string screenName, Option<GAReferrer> referrer = default) {
      this.screenName = screenName;
      this.referrer = referrer;
    }

    public GAAppView withReferrer(Option<GAReferrer> referrer) => new GAAppView(screenName, referrer);

    public override string ToString() => $"{nameof(GAAppView)}(screenName: {screenName}, referrer: {referrer})";
  }

  /// <summary>An e-commerce item hit.</summary>
  public class GAItem {
    public readonly string transactionId;
    public readonly string name;
    public readonly Option<GAReferrer> referrer;

    public GAItem(string transactionId, string name, Option<GAReferrer> referrer = default) {
      this.transactionId = transactionId;
      this.name = name;
      this.referrer = referrer;
    }

    public GAItem withReferrer(Option<GAReferrer> referrer) => new GAItem(transactionId, name, referrer);

    public override string ToString() =>
      $"{nameof(GAItem)}(transactionId: {transactionId}, name: {name}, referrer: {referrer})";
  }

  /// <summary>A user timing hit: how long something in a category took, in milliseconds.</summary>
  public class GATiming {
    public readonly string category;
    public readonly string variable;
    /// <summary>
    /// Held as a long, so durations past int's limit of about 24.8 days in milliseconds still fit.
    /// </summary>
    public readonly long timeMs;
    public readonly Option<GAReferrer> referrer;

    /// <summary>
    /// timeMs is not checked, so a negative value is stored as given.
    /// </summary>
    public GATiming(string category, string variable, long timeMs, Option<GAReferrer> referrer = default) {
      this.category = category;
      this.variable = variable;
      this.timeMs = timeMs;
      this.referrer = referrer;
    }

    public GATiming withReferrer(Option<GAReferrer> referrer) => new GATiming(category, variable, timeMs, referrer);

    public override string ToString() =>
      $"{nameof(GATiming)}(category: {category}, variable: {variable}, timeMs: {timeMs}, referrer: {referrer})";
  }
}
