/*
 * Holds fixed asset paths, each wrapped in a PathStr and built once when the class initializes, so
 * other code shares one location per asset.
 */
namespace Assets.Code.BuildTools {
    using com.beltelor.TLPLib.Filesystem;

    /// <summary>
    /// Fields are static readonly, so no field can be pointed at another PathStr after
    /// initialization.
    /// </summary>
    public static class GameBuildPaths {
        /// <summary>
        /// Every path starts at the Assets folder and uses forward slashes with literal spaces, so
        /// moving an asset means editing its string here.
        /// </summary>
        public static readonly PathStr CURRENT_GAME_ASSET_PATH = new PathStr("Assets/Prefabs/Game Data/current game.asset");
        public static readonly PathStr GAME_ICON_PATH = new PathStr("Assets/Textures/UI/Game Icon/icon.png");
        public static readonly PathStr LOADER_STYLE_PATH = new PathStr("Assets/Prefabs/Game Data/Loader Style/LoaderStyle.asset");
        public static readonly PathStr LOADER_LOGO_PATH = new PathStr("Assets/Prefabs/UI/Loader/Logo/_Loader Logo.asset");
        public static readonly PathStr LOADING_IMAGE = new PathStr("Assets/Textures/Loading/_Loading Image.asset");
        public static readonly PathStr LEGAL_GATES = new PathStr("Assets/Prefabs/UI/Loader/LegalGatesSO.asset");
        public static readonly PathStr LEADERBOARD_ACHIEVEMENTS = new PathStr("Assets/Prefabs/UI/Preprocessor/LeaderboardsAchievementsSO.asset");
        public static readonly PathStr SPLASH_SCREEN_LOGOS = new PathStr("Assets/Prefabs/UI/Loader/Splash Screen Logos/_SplashScreenLogos.asset");
    }
}
