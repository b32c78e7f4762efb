using System.Collections.Generic;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace com.beltelor.TLPLib.Net {
  /// <summary>Downloads pictures by URL; a URL asked for again gets the download made before.</summary>
  public sealed class ImageDownloader {
    public static readonly ImageDownloader instance = new ImageDownloader();

    /// <summary>A downloaded picture.</summary>
    public struct Loaded {
      public readonly Texture2D value;
      public Loaded(Texture2D value) { this.value = value; }
    }

    /// <summary>A picture on its way.</summary>
    public struct Download {
      public readonly Future<Either<WWWError, Loaded>> future;
      public Download(Future<Either<WWWError, Loaded>> future) { this.future = future; }
    }

    readonly Dictionary<Url, Download> downloads = new Dictionary<Url, Download>();

    ImageDownloader() {}

    /// <param name="ignoreCache">Downloads it anew even when it was asked for before.</param>
    public Download loadImage(Url url, bool ignoreCache) {
      if (!ignoreCache && downloads.TryGetValue(url, out var known)) return known;
      var www = new WWW(url);
      var download = new Download(Future.fromCoroutine(www).map(_ =>
        www.error != null
          ? Either<WWWError, Loaded>.Left(new WWWError(www))
          : Either<WWWError, Loaded>.Right(new Loaded(www.texture))
      ));
      downloads[url] = download;
      return download;
    }
  }
}
