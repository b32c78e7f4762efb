/*
 * Game-type configuration for the advanced mode, which sells a refill-fuel consumable with
 * optional sweet pricing and turns off mini games, car customization, the first-time experience,
 * the free-coins popup, level-up and weapon upgrades. Its IAP list is the base list plus the fuel
 * item.
 */
using System.Collections.Generic;
using Assets.Code.Configuration;
using Assets.Code.Experience;
using Assets.Code.MiniGames;
using Assets.Code.Screens.LevelFinish;
using Assets.Code.Weapons;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.ObroVia.Purchases.sweet_pricing;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.unity_serialization;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Code.GameType {
	public class DataForGameTypeAdvanced : DataForGameType {
		/// <summary>
		/// The former serialized name lets assets saved under "refillFuel" load into this field.
		/// </summary>
		[SerializeField, FormerlySerializedAs("refillFuel")]
        private ConsumableIAP _refillFuel;
        [SerializeField]
        private SweetPricingGroupOption _refillFuelSweetPricing;

        public ConsumableIAP refillFuel { get { return _refillFuel; } }
        public Option<SweetPricingGroup> refillFuelSweetPricing { get { return _refillFuelSweetPricing; } }
		public override Option<MiniGamesData> miniGamesData { get { return Option<MiniGamesData>.None; } }
		public override Option<Code.Cars.Customizable.CustomizationData> customizationData => F.none<Code.Cars.Customizable.CustomizationData>();

		/// <summary>
		/// The shared IAPs come first and the fuel IAP is added last, under the key
		/// "DataForGameTypeAdvanced.refillFuel".
		/// </summary>
		public override IEnumerable<UnvalidatedIAP> allIAPs(IAP.Store store) {
			var xs = base.allIAPs(store);
			var fuel = new UnvalidatedIAP($"{nameof(DataForGameTypeAdvanced)}.{nameof(refillFuel)}", refillFuel);
			return xs.Concat(fuel);
		}

		/// <summary>
		/// The first-time experience is always off for this game type, whatever the asset holds.
		/// </summary>
		public override UseFirstTimeExperience useFirstTimeExperience { get { return new UseFirstTimeExperience(false); } }
		public override Option<FreeCoinsPopupPrefab> maybeFreeCoinsPopup => F.none_;
		public override Option<LevelUpModule> maybeLevelUpModule => F.none_;
		public override Option<WeaponUpgradeData> maybeWeaponUpgrade => F.none_;
	}
}
