/*
 * Link-click event that reports one URL to Google Analytics, Firebase, Flurry and Crunchy, each in
 * its own format, under the name "link_clicked" or the type "link".
 */
using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Init {
  public class AE_LinkClicked : IConvertableToGAEvent, IAnalyticsEvent, IFirebaseEvent, IFlurryEvent, ICrunchyEvent {
    public readonly string url;

    public string eventName { get { return "link_clicked"; } }

    public AE_LinkClicked(string url) {
      this.url = url;
    }

    public GAEvent toGA() {
      return new GAEvent(eventName, url);
    }

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
      // Unlike the level events, the URL is passed with Trim.Throw rather than KeepRightSide.
      return FirebaseEvent.createEmptyParams().addAnd("url", url.firebaseParam(FirebaseEvent.Trim.Throw));
    }

    public IDictionary<string, string> flurryParams() {
      return FlurryEvent.createEmptyParams().addAnd("url", url);
    }

    /// <summary>
    /// Every read builds a new CrunchyData with a fresh one-entry dictionary.
    /// </summary>
    public CrunchyData crunchy {
      get {
        const string type = "link";
        return new CrunchyData(type, new Dictionary<string, string> {
          { "url", url }
        });
      }
    }
  }
}
