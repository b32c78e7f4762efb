/*
 * Builds file paths for stored subscription data inside the device's public Downloads directory.
 * Token files are keyed by each subscription IAP's uniqueId, and data files by a unique id the
 * caller gives.
 */
using System;
using UnityEngine;
using com.beltelor.TLPLib.Android;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Filesystem;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Utilities;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Purchases;
using Option=com.beltelor.TLPLib.Functional.Option;
using Environment=com.beltelor.TLPLib.Android.Bindings.android.os.Environment;

namespace com.beltelor.ObroVia.tlpiab.subscriptions.android
{
    public static class AndroidSubscriptionPaths {
        /// <summary>
        /// The Downloads path is read once, when the class is first used.
        /// </summary>
        static readonly PathStr sharedDirectory = PathStr.a(Environment.getExternalStoragePublicDirectoryDownloads().getPath());
        /// <summary>
        /// For example, uniqueId "abc" gives a file named with the token prefix followed by
        /// "_abc.data", placed under Downloads.
        /// </summary>
        public static PathStr tokenFilePath(SubscriptionIAP iap) { return sharedDirectory / string.Format(".ValsaViaGamesData_sub_token_{0}.data", iap.uniqueId); }
        public static PathStr subscriptionDataPath(string uniqueId) { return sharedDirectory / string.Format(".ValsaViaGamesData_sub_data_{0}.data", uniqueId); }
    }
}
