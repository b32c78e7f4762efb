using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Analytics {
  /// <summary>
  /// Anything LORVARELAnalytics.report takes. Which services get an event depends on the
  /// interfaces below that it also implements.
  /// </summary>
  public interface IAnalyticsEvent { }

  /// <summary>An event with a name, which the GA whitelist checks.</summary>
  public interface INamedAnalyticsEvent : IAnalyticsEvent {
    string eventName { get; }
  }

  /// <summary>Goes to Google Analytics in one of the IConvertableToGA* forms.</summary>
  public interface IConvertableToGA : IAnalyticsEvent { }
  public interface IConvertableToGAEvent : IConvertableToGA { GAEvent toGA(); }
  public interface IConvertableToGAEvents : IConvertableToGA { IEnumerable<GAEvent> toGA(); }
  public interface IConvertableToGAAppView : IConvertableToGA { GAAppView toGA(); }
  public interface IConvertableToGATiming : IConvertableToGA { GATiming toGA(); }
  public interface IConvertableToGATimings : IConvertableToGA { IEnumerable<GATiming> toGA(); }

  public interface IFirebaseEvent : INamedAnalyticsEvent {
    IDictionary<string, OneOf<string, long, double>> firebaseParams();
  }

  public interface IFlurryEvent : INamedAnalyticsEvent {
    IDictionary<string, string> flurryParams();
  }

  public interface ICrunchyEvent : IAnalyticsEvent {
    CrunchyData crunchy { get; }
  }

  /// <summary>What is sent to Facebook: FacebookData or FacebookPurchaseData.</summary>
  public interface IFacebookData { }

  public interface IFacebookEvent : IAnalyticsEvent {
    IFacebookData facebookData { get; }
  }
}
