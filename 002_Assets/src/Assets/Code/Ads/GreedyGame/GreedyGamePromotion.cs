using System.Collections.Immutable;
using Assets.Code.Cars;
using Assets.Code.UI;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Filesystem;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace Assets.Code.Ads.GreedyGame {
  /// <summary>
  /// A sponsored campaign from the GreedyGame network: a promoted car that can be unlocked by
  /// watching the sponsor's screen, a sponsor logo on the start screen, and a sponsored video
  /// behind the offerwall button. The network hands out at most one campaign a start.
  /// </summary>
  public class GreedyGamePromotion {
    /// <summary>How long the sponsor's screen stays before it closes by itself.</summary>
    public static readonly Duration PROMO_SCREEN_TIMEOUT = Duration.fromSeconds(5);

    /// <summary>The promoted car and the sponsor's button and screen that unlock it.</summary>
    public class PromoCarData {
      public readonly CarBinding carBinding;
      public readonly TagPrefab<UIClickForwarder> carUnlockButton, carUnlockPromoScreen;

      public override string ToString() => $"{nameof(PromoCarData)}({nameof(carBinding)}: {carBinding})";
    }

    /// <summary>
    /// The sponsored video: its file, the page a click on it opens, the offerwall button's
    /// picture, and the tracking addresses called before and after it is watched.
    /// </summary>
    public class VideoData {
      public readonly PathStr filePath;
      public readonly Url onClickUrl;
      public readonly Texture2D offerwallButtonTexture;
      public readonly ImmutableArray<Url> trackersBeforeWatch, trackersOnWatched;

      public override string ToString() => $"{nameof(VideoData)}({nameof(filePath)}: {filePath.path})";
    }

    /// <summary>A campaign that is running.</summary>
    public class Init {
      public readonly Option<PromoCarData> promoCarDataOpt;
      public readonly Option<VideoData> videoDataOpt;
      public readonly LogoUIBinding logo;

      public override string ToString() =>
        $"{nameof(GreedyGamePromotion)}.{nameof(Init)}({nameof(promoCarDataOpt)}: {promoCarDataOpt}, {nameof(videoDataOpt)}: {videoDataOpt})";
    }
  }
}
