/*
 * Decides once, when the class is first used, whether a subscription handler factory is available,
 * and exposes it as an optional value. The factory exists only on Android builds whose build info
 * lists a Google Play store, and otherwise it is None. Callers build a handler by passing the IAP
 * state provider, a unique id, the subscription IAPs and analytics.
 */
using System.Collections.Generic;
using CollectionExts = com.beltelor.TLPLib.Extensions.CollectionExts;
using UnityEngine;
using com.beltelor.TLPLib.Android;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Filesystem;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Utilities;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.tlpiab.subscriptions.android;
using com.beltelor.ObroVia.Purchases;
using static com.beltelor.ObroVia.Purchases.IAP;
using Option=com.beltelor.TLPLib.Functional.Option;


namespace com.beltelor.ObroVia.tlpiab.subscriptions {
    public static class SubscriptionHandler {
        /// <summary>
        /// The platform and store check runs once, during static initialization. On any other
        /// platform, or with no Google Play store configured, this is None and callers must handle
        /// the missing handler.
        /// </summary>
        public static readonly Option<Factory> factory =
            Application.platform != RuntimePlatform.Android ||
            !GeneratedBuildInfo.iapStore.exists(s => s.storeKind == StoreKind.GooglePlay)
            ? Option<Factory>.None
            : new Factory(subscriptions.android.SubscriptionHandlerAndroid.a).some();

        /* factory method */
        public delegate ISubscriptionHandler Factory(
            IAPStateProvider iab, string uniqueId, ICollection<SubscriptionIAP> iaps,
            LORVARELAnalytics analytics
        );
    }
}
