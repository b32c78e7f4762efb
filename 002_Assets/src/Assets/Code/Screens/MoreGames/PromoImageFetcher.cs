using System.Collections;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace Assets.Code.Screens.MoreGames {
  /// <summary>Downloads the pictures of the games that the more games screen shows.</summary>
  public static class PromoImageFetcher {
    /// <summary>
    /// Starts the download at once. Cancelling before the picture arrives stops the download and
    /// completes the future with Cancelled; once it has arrived cancelling gives false.
    /// </summary>
    public static Cancellable<Future<Either<Cancelled, Either<WWWError, Texture2D>>>> fetch(Url url) {
      var future = Future<Either<Cancelled, Either<WWWError, Texture2D>>>.async(out var promise);
      var www = new WWW(url.url);
      var coroutine = ASync.StartCoroutine(download(www, promise));
      return new Cancellable<Future<Either<Cancelled, Either<WWWError, Texture2D>>>>(future, () => {
        if (!promise.tryComplete(F.left<Cancelled, Either<WWWError, Texture2D>>(new Cancelled()))) return false;
        coroutine.stop();
        www.Dispose();
        return true;
      });
    }

    static IEnumerator download(WWW www, Promise<Either<Cancelled, Either<WWWError, Texture2D>>> promise) {
      yield return www;
      promise.tryComplete(F.right<Cancelled, Either<WWWError, Texture2D>>(
        string.IsNullOrEmpty(www.error)
          ? F.right<WWWError, Texture2D>(www.texture)
          : F.left<WWWError, Texture2D>(new WWWError(www))
      ));
    }
  }
}
