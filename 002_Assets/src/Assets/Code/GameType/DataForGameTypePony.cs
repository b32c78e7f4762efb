/*
 * Configures the pony game type by overriding the base game-type data. Mini-games come from a
 * serialized Unity option set in the inspector, and the pony customize screen prefab is a public
 * field. Customization data is always an empty option, and the first-time experience value is
 * built with false.
 */
using Assets.Code.Cars.Customizable;
using Assets.Code.Experience;
using Assets.Code.MiniGames;
using Assets.Code.Screens;
using Assets.Code.Screens.LevelFinish;
using Assets.Code.Weapons;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.GameType
{
    public class DataForGameTypePony : DataForGameType
    {
        [SerializeField, NotNull]
        UnityOptionMiniGames _miniGamesData;

        public override Option<MiniGamesData> miniGamesData
        {
            // No cast is written, so the serialized option type must convert implicitly to
            // Option<MiniGamesData>.
            get { return _miniGamesData; }
        }

        public PonyCustomizeScreen ponyScreenPrefab; 

        public override Option<CustomizationData> customizationData { get { return F.none<CustomizationData>(); } }
        
        public override UseFirstTimeExperience useFirstTimeExperience { get { return new UseFirstTimeExperience(false); } }

        /// <summary>
        /// These three extras are always empty options for this game type.
        /// </summary>
        public override Option<FreeCoinsPopupPrefab> maybeFreeCoinsPopup { get { return F.none_; } }
        public override Option<LevelUpModule> maybeLevelUpModule { get { return F.none_; } }
        public override Option<WeaponUpgradeData> maybeWeaponUpgrade { get { return F.none_; } }
    }
}
