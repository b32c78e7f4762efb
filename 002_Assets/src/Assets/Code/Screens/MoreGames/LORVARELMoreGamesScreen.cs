/*
 * Holds a promo's name with two image fetches: the thumbnail fetch is requested on construction
 * and the main fetch is deferred until first needed. Dispose releases both, either by cancelling a
 * pending fetch or by destroying a texture that has already loaded.
 */
using System;
using UnityEngine;

namespace Assets.Code.Screens.MoreGames
{
    using com.beltelor.TLPLib;
    using com.beltelor.TLPLib.Functional;
    using com.beltelor.ObroVia.Configuration;
    using com.beltelor.TLPLib.unity_serialization;
    using com.beltelor.TLPLib.Concurrent;
    using com.beltelor.TLPLib.Logger;

    public class PromoImage : IDisposable
    {
        public readonly string name;
        public readonly Cancellable<Future<Either<Cancelled, Either<WWWError, Texture2D>>>> thumbnail;
        public readonly LazyVal<Cancellable<Future<Either<Cancelled, Either<WWWError, Texture2D>>>>> main;

        public PromoImage(
            string name, 
            Cancellable<Future<Either<Cancelled, Either<WWWError, Texture2D>>>> thumbnail, 
            LazyVal<Cancellable<Future<Either<Cancelled, Either<WWWError, Texture2D>>>>> main
        ) {
            this.name = name;
            this.thumbnail = thumbnail;
            this.main = main;
        }

        /// <summary>
        /// The lambda postpones fetching urls.main until main is first forced.
        /// </summary>
        public PromoImage(string name, PromoImageUrls urls) : this(
            name, 
            PromoImageFetcher.fetch(urls.thumbnail), 
            F.lazy(() => PromoImageFetcher.fetch(urls.main))
        ) {}

        public void Dispose() {
            dispose("thumbnail", thumbnail);
            // Checking isCompleted means Dispose never forces main, so disposing never requests
            // the main image.
            if (main.isCompleted) dispose("main", main.strict);
        }

        void dispose(string name, Cancellable<Future<Either<Cancelled, Either<WWWError, Texture2D>>>> c) {
            // The logger is built only when debug logging is enabled, so the scope string isn't
            // concatenated otherwise.
            Option<Act<string>> log = Option<Act<string>>.None;
            if (Log.d.isDebug()) {
                var scopedLog = Log.@default.withScope("PromoImage#dispose(" + this.name + "." + name + ")");
                log = F.some<Act<string>>(s => scopedLog.debug(s));
            }
            foreach (var l in log) l("Trying to cancel");
            if (c.cancel()) {
                foreach (var l in log) l("Cancelled");
            }
            else {
                foreach (var l in log) l("Can't cancel, trying to dispose");
                // Destroys a texture only if the future already holds a result that is neither
                // Cancelled nor a WWWError.
                foreach (var value in c.value.value.flatMap(__ => __.rightValue.flatMap(___ => ___.rightValue))) {
                    foreach (var l in log) l($"Disposing of {value}");
                    UnityEngine.Object.Destroy(value);
                }
            }
        }
    }
    
    /// <summary>
    /// A concrete non-generic subclass, so the option can be used as a serialized field.
    /// </summary>
    [Serializable]
    public class UnityOptionLORVARELMoreGamesScreen : UnityOption<LORVARELMoreGamesScreen> { }
}
