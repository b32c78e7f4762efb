/*
 * Wraps a Google Analytics client so that, on Android, every call goes through a client with the
 * install referrer set as its default. Each tracking method passes its data unchanged to the
 * wrapped client.
 */
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Android;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using UnityEngine;

namespace com.beltelor.ObroVia.Analytics {
    public class TLPAnalyticsGAClient : IGAClient {
        /// <summary>
        /// Computed once per process. It is None on any platform other than Android, and also when
        /// AndroidActivity.installReferrer gives None.
        /// </summary>
        public static readonly Option<GAReferrer> referrer =
            (Application.platform == RuntimePlatform.Android)
            .opt(F.unit)
            .flatMap(_ => AndroidActivity.installReferrer)
            .map(GAReferrer.fromQueryString);

        protected IGAClient client { get; }

        public TLPAnalyticsGAClient(IGAClient client) {
            // Runs at most once because referrer is an Option; with no referrer the given client
            // is stored as it is.
            foreach (var r in referrer) {
                if (Log.d.isDebug()) Log.d.debug($"Wrapping analytics into default referrer: {r}");
                client = client.withDefaultReferrer(r);
            }

            this.client = client;
        }

        public void Event(GAEvent data) => client.Event(data);
        public void AppView(GAAppView data) => client.AppView(data);
        public void Item(GAItem data) => client.Item(data);
        public void Timing(GATiming data) => client.Timing(data);
    }
}
