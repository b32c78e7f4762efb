/*
 * Holds the scene's serialized references and exposes them as public fields or read-only
 * properties for other code. Awake shows the configured loading image, initialises testing
 * shortcuts and adds a performance-test object in the editor. When shortcuts are enabled in the
 * editor or a desktop player, it also instantiates the screenshot prefab.
 */
using Assets.Code.Cars.assets;
using Assets.Code.Cars.Customizable;
using Assets.Code.GameType;
using Assets.Code.Init;
using Assets.Code.Performance;
using Assets.Code.Screens;
using Assets.Code.Utils;
using com.beltelor.ObroVia.lorvarel_adnet.views;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.u3d_gps_bridge;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code {
  public class Main : MonoBehaviour, IMB_Awake {
    [NotNull] public Transform gyroBackgroundParent;
    [SerializeField] [NotNull] DataForGameTypeReference _gameData;
    [NotNull] public SpriteRenderer background;
    /// <summary>
    /// Reads through the serialized reference on every access rather than caching the data.
    /// </summary>
    [NotNull] public DataForGameType gameData => _gameData.data;

    [NotNull] public ScreensBinding screens;
    [NotNull] public RateUs rateUs;
    [NotNull] public RectTransform additionalButtonsPanel;
    [NotNull] public Canvas canvas;
    [NotNull] public Camera canvasCamera;
    [NotNull] public Ferr2DT_PathTerrain menuTerrain;
    [NotNull] public AudioSource backgroundAudio;
    [NotNull] public AudioBinding audioBinding;
    [SerializeField] [NotNull] OfferwallButtonPositions _offerwallButtonPositions;
    public OfferwallButtonPositions offerwallButtonPositions => _offerwallButtonPositions;

    [NotNull] public GameObject splashGo;
    [NotNull] public GameObject smokeGo;
    [NotNull] public RectTransform canvasForeground;
    [SerializeField] [NotNull] TakeScreenshot takeScreenshotPrefab;
    [SerializeField] [NotNull] Camera _mainCamera;
    [NotNull] public Shader optimizedUIDefaultShader;
    [NotNull] public CarMaterialFactory carMaterialFactory;

    [NotNull] public LoadingCoverBinding loadingCoverBinding;

    [SerializeField] [NotNull] RawImage loadingImageSlot;
    [SerializeField] [NotNull] LoadingImage loadingImage;

    [NotNull] [SerializeField] CarAudioDataSO _defaultCarDriveAudio;
    [NotNull] [SerializeField] LORVARELAdNetInterstitialAdView _interstitialAdViewPrefab;
    [NotNull] [SerializeField] LORVARELAdNetBannerAdView _bannerAdViewPrefab;
    [NotNull] [SerializeField] LeaderboardsAchievementsSO _leaderboardsAchievementsSO;

    public void Awake() {
      // Fills the raw image slot with the LoadingImage asset's texture.
      loadingImageSlot.texture = loadingImage.loadingImage;

      // Runs before TestingShortcuts.enabled is read below.
      TestingShortcuts.init();

      if (Application.isEditor)
        new GameObject("Performance").AddComponent<PerformanceTest>();
      
      if (TestingShortcuts.enabled) {
        // Mobile and other platforms never get the screenshot tool, even with shortcuts enabled.
        if (
          Application.isEditor
          || Application.platform == RuntimePlatform.WindowsPlayer
          || Application.platform == RuntimePlatform.OSXPlayer
          || Application.platform == RuntimePlatform.LinuxPlayer
        )
          Instantiate(takeScreenshotPrefab);
      }
    }

    #region Code supplied stuff

    /// <summary>
    /// Read-only views of private serialized fields, so other code cannot reassign them.
    /// </summary>
    public Camera mainCamera => _mainCamera;
    public CarAudioDataSO defaultCarDriveAudio => _defaultCarDriveAudio;
    public LORVARELAdNetInterstitialAdView interstitialAdViewPrefab => _interstitialAdViewPrefab;
    public LORVARELAdNetBannerAdView bannerAdViewPrefab => _bannerAdViewPrefab;
    public LeaderboardsAchievementsSO leaderboardsAchievementsSO => _leaderboardsAchievementsSO;

    #endregion
  }
}
