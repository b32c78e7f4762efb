/*
 * Derives which features are available from the pro flag, the all-worlds flag, the weekly unlock
 * setting, the platform and the next-world setting. The reactive values either stay constant or
 * follow unlockedAllWorldsAndCars, so they update as things get unlocked.
 */
using Assets.Code.GameType;
using UnityEngine;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Utilities;

namespace Assets.Code.Init {
  public class UnlockedFeatures {
    public readonly IRxVal<bool> unlockedAllWorldsAndCars;

    public readonly IRxVal<bool> unlockedAllWorlds;
    public readonly IRxVal<bool> canBuyCoins;
    public readonly IRxVal<bool> canBuyPremiumCurrency;

    public readonly bool weeklyWorldUnlock;
    public readonly bool unlockNextWorldAfterCompletingAllLevels;

    public readonly bool showExternalLinks;

    public UnlockedFeatures(
      IRxVal<bool> unlockedAllWorldsAndCars, bool isProVersion, bool allWorldsUnlocked, bool weeklyWorldUnlockEnabled,
      RuntimePlatform platform, UnlockNextWorldUponFinishingLastLevelOfCurrentWorld unlockNext
    ) {
      this.unlockedAllWorldsAndCars = unlockedAllWorldsAndCars;

      // If the all-worlds flag is set, this is always true; otherwise it follows
      // unlockedAllWorldsAndCars.
      unlockedAllWorlds = allWorldsUnlocked ? RxVal.cached(true) : unlockedAllWorldsAndCars;
      // Pro versions can never buy coins; otherwise coins can be bought until everything is
      // unlocked.
      canBuyCoins = isProVersion ? RxVal.cached(false) : unlockedAllWorldsAndCars.map(everythingUnlocked => !everythingUnlocked);
      canBuyPremiumCurrency = RxVal.cached(!isProVersion); // Not pro version.

      weeklyWorldUnlock = !isProVersion && weeklyWorldUnlockEnabled;
      // Off when all worlds are unlocked. Otherwise it is on for pro versions, or when the setting
      // is on; for example, a non-pro build with the setting off leaves it false.
      unlockNextWorldAfterCompletingAllLevels = !allWorldsUnlocked && (isProVersion || unlockNext.value);
      // False only for a pro version on iPhone; every other case shows links.
      showExternalLinks = !(platform == RuntimePlatform.IPhonePlayer && isProVersion);
    }
  }
}
