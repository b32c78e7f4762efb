using com.beltelor.ObroVia.Purchases;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Data.scenes;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Utilities;
using UnityEngine;

/// <summary>
/// Facts about this build that the build step used to write out. The engine knows the identifier,
/// name and version. This is the Android build for Google Play; the custom test URLs and variant
/// are not set in it.
/// </summary>
public static class GeneratedBuildInfo {
  public static string bundleIdentifier => Application.identifier;
  public static string productName => Application.productName;
  public static readonly VersionNumber bundleVersion = VersionNumber.parse(Application.version);
  /// <summary>Names the game in config requests and cache file names.</summary>
  public const string productShortName = "fkrs";

  public static bool buildTargetAndroid => Application.platform == RuntimePlatform.Android;

  /// <summary>Google Analytics tracking ids; this build sends to none.</summary>
  public static readonly string[] analyticsIds = new string[0];

  public static readonly Option<string> gameVariantName = Option<string>.None;
  public static readonly Option<IAP.Store> iapStore = F.some<IAP.Store>(new IAP.GooglePlayStore(""));

  public static readonly Option<Url> customCrunchyUrl = Option<Url>.None;
  public static readonly Option<Url> customTestGameCommonConfig = Option<Url>.None;
  public static readonly Option<Url> customTestGameConfig = Option<Url>.None;
  public static readonly Option<Url> customObroViaTestConfig = Option<Url>.None;
  public static readonly Option<Url> customXPromoTestConfig = Option<Url>.None;
  public static readonly Option<Url> xpromoUrl = F.some(new Url("http://xpromo.gamestudio.example/xpromo-v2/xpromo.json"));
  public static readonly Option<Url> moreGamesUrl = F.some(new Url("http://xpromo.gamestudio.example/more-games/"));

  /// <summary>The scene with nothing in it, loaded in place of the last scene when that one goes.</summary>
  public static readonly SceneName emptyScene = new SceneName("Empty");
}

/// <summary>Which game this build is.</summary>
public enum GameFlavor : byte {
  NONE, ADVANCED_MOTO_GAME, FKRS,

  FKRs = FKRS
}
