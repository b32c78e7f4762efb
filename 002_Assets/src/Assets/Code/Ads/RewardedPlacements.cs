/*
 * Declares the rewarded ad placements as static readonly instances created once when the class
 * initializes, each from a fixed string identifier.
 */
using com.beltelor.ObroVia.AdNetworks;

namespace Assets.Code.Ads
{
    public static class RewardedPlacements
    {
        /// <summary>
        /// The home and store free-coin offers use separate placements with distinct identifiers.
        /// </summary>
        public static readonly RewardedPlacement GET_FREE_COINS_HOME = new RewardedPlacement("Free_Coins_Home");
        public static readonly RewardedPlacement GET_FREE_COINS_STORE = new RewardedPlacement("Free_Coins_Store");
        public static readonly RewardedPlacement MINI_GAME = new RewardedPlacement("Free_MiniGame");
        public static readonly RewardedPlacement REVIVE = new RewardedPlacement("Revive");
        /// <summary>
        /// The identifier "Reward_Double" does not name the level finish, so match this placement
        /// by the string, not the field name.
        /// </summary>
        public static readonly RewardedPlacement DOUBLE_LEVEL_FINISH_REWARD = new RewardedPlacement("Reward_Double");
        public static readonly RewardedPlacement DOUBLE_DAILY_REWARD = new RewardedPlacement("Daily_Reward_Double");
        public static readonly RewardedPlacement UNLOCK_CAR_PART = new RewardedPlacement("Unlock_Car_Part");
        public static readonly RewardedPlacement WORLD_UNLOCK = new RewardedPlacement("Unlock_World");
        /// <summary>
        /// The field name PONY_ITEM and the identifier "Unlock_Pony_Skin" differ.
        /// </summary>
        public static readonly RewardedPlacement PONY_ITEM = new RewardedPlacement("Unlock_Pony_Skin");
        public static readonly RewardedPlacement REFILL_FUEL = new RewardedPlacement("Refill_Fuel");
        /// <summary>
        /// Unlocking a car uses two separate placements, one here and one on the next line, told
        /// apart by their identifiers.
        /// </summary>
        public static readonly RewardedPlacement UNLOCK_CAR_FROM_CAR_SELECT_SCREEN = new RewardedPlacement("Unlock_Car_Car_Select");
        public static readonly RewardedPlacement UNLOCK_CAR_FROM_LEVEL_WINNINGS = new RewardedPlacement("Unlock_Car_Level_Winnings");
        public static readonly RewardedPlacement GET_FREE_GEM = new RewardedPlacement("Free_Gem");
    }
}
