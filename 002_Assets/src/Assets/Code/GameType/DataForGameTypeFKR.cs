/*
 * Inspector-configured data for the FKR game type: optional mini games, currency and car-winning
 * overrides, customization, Beltarix items, free-coins UI, level-up and weapon-upgrade modules.
 * allIAPs builds the purchasable list as the base IAPs, then each coin pack, then each
 * premium-currency pack when that module exists. onObjectValidate yields an error message for each
 * inconsistent setting and never throws. It checks that the experience-boost IAP and shop binding
 * are set together, that experience tables cover every world, and that the weapon and level-up
 * modules fit each other.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Experience;
using Assets.Code.MiniGames;
using Assets.Code.Screens;
using Assets.Code.Screens.Bindings;
using Assets.Code.Screens.LevelFinish;
using Assets.Code.Weapons;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.unity_serialization;
using com.beltelor.TLPLib.Utilities;
using UnityEngine;
using UnityEngine.Serialization;
using JetBrains.Annotations;

namespace Assets.Code.GameType {
	public class DataForGameTypeFKR : DataForGameType, OnObjectValidate {
		/// <summary>
		/// This text is shown as an inspector warning on the two fields below that override
		/// server-downloaded config values.
		/// </summary>
		private const string warningForConfigValueOverride = "This value will only be used if the game won't be able to download configs from the server. If you set this, make sure the same settings are set in the server configuration";
		
		/// <summary>
		/// Several fields use non-generic option wrappers so the inspector can leave a feature
		/// unset; the getters below expose them as Option values.
		/// </summary>
		[SerializeField] private Code.MiniGames.UnityOptionMiniGames _miniGamesData;
		[SerializeField, FormerlySerializedAs("currencyModule")] private CurrencyModule _currencyModule;
		[SerializeField] [AdvancedInspector.Help(AdvancedInspector.HelpType.Warning, warningForConfigValueOverride)]
		private UnityOptionFloat _baseCarWinningChanceOpt;
		[SerializeField] [AdvancedInspector.Help(AdvancedInspector.HelpType.Warning, warningForConfigValueOverride)]
		private UnityOptionUIntArray _guaranteedCarWinningAfterOpt;
		[SerializeField, NotNull] private Code.Cars.Customizable.UnityOptionCustomizationData _customizableCarData;
		[SerializeField] private Code.Screens.Bindings.UnityOptionBeltarixItems _beltarixItems;
		[SerializeField] private Code.Configuration.UnityOptionFkrsGameCfgDataSO _fkrDefaultConfigOverride;
		[SerializeField] private Code.Screens.UnityOptionFreeCoinsBinding _freeCoinsButton;
		[SerializeField, NotNull] private Code.Screens.LevelFinish.FreeCoinsPopupPrefab _freeCoinsPopup;
		[SerializeField, NotNull] private LevelUpModuleOption _levelUpModule;
		[SerializeField, NotNull] private Code.Weapons.UnityOptionWeaponUpgradeData _weaponData;
		[SerializeField, NotNull] private UnityOptionGameObject _shopButtonOpt;
		/// <summary>
		/// Both flags default to on for new assets, and the getters wrap them in typed values
		/// rather than returning bare bools.
		/// </summary>
		[SerializeField] private bool _useFirstTimeExperience = true;
		[SerializeField] private bool _dailyCarRewardEnabled = true;

		public Option<FreeCoinsBindingPrefab> freeCoinsButton { get { return _freeCoinsButton.value; } }
		public override Option<MiniGamesData> miniGamesData { get { return _miniGamesData; } }
		public override Option<Code.Cars.Customizable.CustomizationData> customizationData => _customizableCarData.value;
        public CurrencyModule currencyModule { get { return _currencyModule; } }
        public UnityOptionFloat baseCarWinningChanceOpt { get { return _baseCarWinningChanceOpt; } }
        public UnityOptionUIntArray guaranteedCarWinningAfterOpt { get { return _guaranteedCarWinningAfterOpt; } }
		public override UseFirstTimeExperience useFirstTimeExperience { get { return new UseFirstTimeExperience(_useFirstTimeExperience); } }
		public DailyCarRewardEnabled dailyCarRewardEnabled { get { return new DailyCarRewardEnabled(_dailyCarRewardEnabled); } }
		/// <summary>
		/// The popup is wrapped in Some directly, so this game type always reports a free-coins
		/// popup.
		/// </summary>
		public override Option<FreeCoinsPopupPrefab> maybeFreeCoinsPopup { get { return _freeCoinsPopup.some(); } }
		public override Option<LevelUpModule> maybeLevelUpModule { get { return _levelUpModule.value; } }
		/// <summary>
		/// Reads through the weaponData property, so both paths return the same option.
		/// </summary>
		public override Option<WeaponUpgradeData> maybeWeaponUpgrade { get { return weaponData.value; } }

		/// <summary>
		/// Coin IAP keys are numbered from 1 in array order: the pack at index 0 becomes
		/// "…buyCoin1" and index 2 becomes "…buyCoin3". Reordering the array therefore changes
		/// which key each pack gets.
		/// </summary>
		public override IEnumerable<UnvalidatedIAP> allIAPs(IAP.Store store) {
			var xs = base.allIAPs(store);
			for (var j = 0; j < currencyModule.coinsModule.iaps.Length; j++) {
				var iap = currencyModule.coinsModule.iaps[j];
				xs = xs.Concat(new UnvalidatedIAP($"Assets.Code.GameType.DataForGameTypeFKR.buyCoin{j + 1}", iap));
			}
			// The option is iterated like a sequence, so this loop body runs once when the
			// premium-currency module is set and not at all otherwise.
			foreach (var options in currencyModule.premiumCurrencyModuleOpt.value.map(_ => _.iaps)) {
				for (var i = 0; i < options.Length; i++) {
					var iap = options[i];
					xs = xs.Concat(new UnvalidatedIAP($"Assets.Code.GameType.DataForGameTypeFKR.buyPremiumCurrency{i + 1}", iap));
				}
			}
			return xs;
		}

		/// <summary>
		/// The expBoost IAP and the shop dialog's exp-boost binding must be both present or both
		/// absent; a mismatch yields one error.
		/// </summary>
		public IEnumerable<ErrorMsg> onObjectValidate(Object containingComponent) {
			if (gameIAPs.expBoostIapOpt.isSome != currencyModule.shopDialog.prefab.buyExpBoostBindingOpt.isSome)
				yield return new ErrorMsg($"{nameof(gameIAPs.expBoostIapOpt)} option value does not match,"
					+ $" but {nameof(currencyModule.shopDialog.prefab.buyExpBoostBindingOpt)} option value");
			
			// The nested loops run only when a level-up module is set, checking each world against
			// its experience tables. For example, a world with 20 levels needs at least 20 entries
			// in levelExpGain.a, and one with 3 extra levels needs at least 3 in
			// extraLevelExpGain.a.
			foreach (var levelUpModule in _levelUpModule.value)
			foreach (var world in worlds) {
				if (world.numberOfLevels > levelUpModule.experienceModule.levelExpGain.a.Length)
					yield return new ErrorMsg($"Not enough level exp gain for {world.name}");
				
				if (world.extraLevels.Count > levelUpModule.experienceModule.extraLevelExpGain.a.Length) 
					yield return new ErrorMsg($"Not enough extra level exp gain for {world.name}");
			}
			
			// Weapon data needs a SolvoNorLevelUpModule; any other module type, or none, yields
			// the second error. Reward count may be at most two below the weapon count, so 6
			// weapons allow at most 4 rewards.
			if (_weaponData.value.valueOut(out var weaponUpgradeData)) {
				if(_levelUpModule.value.flatMap(_ => F.opt(_ as SolvoNorLevelUpModule)).valueOut(out var solvonorLevelUp)) {
					if(solvonorLevelUp.weaponRewards.Length > weaponUpgradeData.weapons.Length - 2)
						yield return new ErrorMsg("Too many weapons as rewards, should be at least 2 that could be " +
							"unlocked by default.");
				} else {
					yield return new ErrorMsg($"{nameof(_weaponData)} is set, but {nameof(SolvoNorLevelUpModule)} is not.");
				}
			}
		}

		public Code.Screens.Bindings.UnityOptionBeltarixItems beltarixItems { get { return _beltarixItems; } }
		public UnityOptionFkrsGameCfgDataSO fkrDefaultConfigOverride { get { return _fkrDefaultConfigOverride; } }
		public FreeCoinsPopupPrefab freeCoinsPopup { get { return _freeCoinsPopup; } }
		public UnityOptionWeaponUpgradeData weaponData { get { return _weaponData; } }
		public UnityOptionGameObject shopButtonOpt { get { return _shopButtonOpt; } }
	}
}
