using com.beltelor.ObroVia.Purchases;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Data.scenes;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Utilities;
using UnityEngine;

/// <summary>
/// Facts about this build that the build step used to write out. The engine knows the identifier,
/// name and version; the custom test URLs, variant and store are not set in this build.
/// </summary>
public static class GeneratedBuildInfo {
  public static GameFlavor flavor => FKRsGeneratedBuildInfo.flavor;

  public static string bundleIdentifier => Application.identifier;
  public static string productName => Application.productName;
  public static readonly VersionNumber bundleVersion = VersionNumber.parse(Application.version);
  /// <summary>Names the game in config requests and cache file names.</summary>
  public const string productShortName = "fkrs";

  public static bool buildTargetAndroid => Application.platform == RuntimePlatform.Android;

  /// <summary>Google Analytics tracking ids; this build sends to none.</summary>
  public static readonly string[] analyticsIds = new string[0];

  public static readonly Option<string> gameVariantName = Option<string>.None;
  public static readonly Option<IAP.Store> iapStore = Option<IAP.Store>.None;

  public static readonly Option<Url> customCrunchyUrl = Option<Url>.None;
  public static readonly Option<Url> customTestGameCommonConfig = Option<Url>.None;
  public static readonly Option<Url> customTestGameConfig = Option<Url>.None;
  public static readonly Option<Url> customObroViaTestConfig = Option<Url>.None;
  public static readonly Option<Url> customXPromoTestConfig = Option<Url>.None;
  public static readonly Option<Url> xpromoUrl = Option<Url>.None;
  public static readonly Option<Url> moreGamesUrl = Option<Url>.None;

  /// <summary>The scene with nothing in it, loaded in place of the last scene when that one goes.</summary>
  public static readonly SceneName emptyScene = new SceneName("Empty");
}

/// <summary>Which game this build is.</summary>
public enum GameFlavor : byte {
  NONE, ADVANCED_MOTO_GAME, FKRS,

  FKRs = FKRS
}
