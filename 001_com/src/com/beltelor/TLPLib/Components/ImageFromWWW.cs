using System;
using com.beltelor.TLPLib.Concurrent;
using UnityEngine;
using UnityEngine.UI;

namespace com.beltelor.TLPLib.Components {
  /// <summary>A RawImage that shows a downloaded texture once it arrives; hidden until then.</summary>
  public class ImageFromWWW : MonoBehaviour {
    [SerializeField] RawImage _image;

    public class Init : IDisposable {
      public readonly Future<Texture2D> textureFtr;
      public readonly ImageFromWWW backing;
      bool disposed;

      public Init(ImageFromWWW backing, Future<Texture2D> textureFtr) {
        this.backing = backing;
        this.textureFtr = textureFtr;
        backing._image.enabled = false;
        textureFtr.onComplete(texture => {
          if (disposed || !backing) return;
          backing._image.texture = texture;
          backing._image.enabled = true;
        });
      }

      /// <summary>The image no longer changes when the texture arrives afterwards.</summary>
      public void Dispose() => disposed = true;
    }
  }
}
