/*
 * Reports which compressed texture formats the current device supports, as a texture-support
 * analytics event with one true/false field per format. Support is queried through
 * Texture2DExts.isSupported when an instance is constructed, so each instance holds the answers
 * from that moment.
 */
using System.Collections.Immutable;
using com.beltelor.TLPLib.Data.typeclasses;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Analytics {
  public class AE_TextureSupport : ICrunchyEvent, IAnalyticsEvent {
    public readonly bool 
      atc = Texture2DExts.isSupported(UnityEngine.TextureFormat.ATC_RGBA8), 
      dxt5 = Texture2DExts.isSupported(UnityEngine.TextureFormat.DXT5),
      etc2 = Texture2DExts.isSupported(UnityEngine.TextureFormat.ETC2_RGBA8),
      pvrtc = Texture2DExts.isSupported(UnityEngine.TextureFormat.PVRTC_RGBA4),
      astc = Texture2DExts.isSupported(UnityEngine.TextureFormat.ASTC_RGBA_8x8);

    /// <summary>
    /// Keys are listed alphabetically, so astc comes first even though its field is declared last;
    /// ToString uses the same order.
    /// </summary>
    public CrunchyData crunchy => new CrunchyData(
      "texture-support", 
      ImmutableArray.Create(
        F.kv("astc", Str.s(astc)), 
        F.kv("atc", Str.s(atc)),
        F.kv("dxt5", Str.s(dxt5)),
        F.kv("etc2", Str.s(etc2)),
        F.kv("pvrtc", Str.s(pvrtc))
      )
    );

    public override string ToString() =>
      $"{nameof(AE_TextureSupport)}[" +
      $"{nameof(astc)}: {astc}, " +
      $"{nameof(atc)}: {atc}, " +
      $"{nameof(dxt5)}: {dxt5}, " +
      $"{nameof(etc2)}: {etc2}, " +
      $"{nameof(pvrtc)}: {pvrtc}" +
      "]";
  }
}
