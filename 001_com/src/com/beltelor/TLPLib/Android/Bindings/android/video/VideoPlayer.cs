/*
 * Wraps a Java full-screen video player: create calls the Java class's static create with the
 * current Unity activity and a Listener proxy, and playFromStreamingAssets forwards the file name
 * and the click URL's text to that object.
 */
using System;
using com.beltelor.TLPLib.Android.Ads;
using com.beltelor.TLPLib.Data;
using UnityEngine;

namespace com.beltelor.TLPLib.Android.Bindings.android.video {
  /// <summary>Plays a video full screen with the native player.</summary>
  public class VideoPlayer : Binding {
    public class Listener : BaseAdListener {
      readonly Action onBeforeWatch, onWatched;

      public Listener(Action onBeforeWatch, Action onWatched) : base("com.beltelor.tlplib.video.VideoPlayerListener") {
        this.onBeforeWatch = onBeforeWatch;
        this.onWatched = onWatched;
      }
    }

    /// <summary>
    /// Private, so instances only come from create.
    /// </summary>
    VideoPlayer(AndroidJavaObject java) : base(java) { }

    public static VideoPlayer create(Action onBeforeWatch, Action onWatched) {
      // The using block frees only the class handle; the returned Java object lives on in the
      // binding.
      using (var klass = new AndroidJavaClass("com.beltelor.tlplib.video.VideoPlayer"))
        return new VideoPlayer(klass.csjo("create", AndroidActivity.current.java, new Listener(onBeforeWatch, onWatched)));
    }

    /// <summary>Plays a file from the streaming assets; tapping the video opens clickUrl.</summary>
    public void playFromStreamingAssets(string fileName, Url clickUrl) =>
      java.Call("playFromStreamingAssets", fileName, clickUrl.url);
  }
}
