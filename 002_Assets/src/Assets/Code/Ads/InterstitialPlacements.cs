/*
 * Declares interstitial ad placements as shared static instances, each built from a fixed string
 * identifier.
 */
using com.beltelor.ObroVia.AdNetworks;

namespace Assets.Code.Ads
{
    public static class InterstitialPlacements
    {
        public static readonly InterstitialPlacement GAME_EXIT = new InterstitialPlacement("Game_Exit");
        /// <summary>
        /// The identifier "Result_Screen" differs from the field name, so search by the string when
        /// matching placements.
        /// </summary>
        public static readonly InterstitialPlacement LEVEL_FINISH = new InterstitialPlacement("Result_Screen");
        public static readonly InterstitialPlacement STORE_EXIT = new InterstitialPlacement("Store_Exit");
    }
}
