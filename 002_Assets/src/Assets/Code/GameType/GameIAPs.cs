/*
 * Serializable holder for the game's shared in-app purchases: permanent no-ads and full-game
 * items, an optional experience-boost item and subscription plans. Each purchase type is a
 * PermanentIAP subclass whose constructor fills its default title, price and product id, with no
 * sweet pricing. all returns the no-ads and full-game entries and adds prefixed subscription plans
 * only for Google Play. OnValidate forwards validation to the base items and the plans.
 */
using System;
using System.Linq;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.ObroVia.Purchases.sweet_pricing;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using UnityEngine.Serialization;
using com.beltelor.TLPLib.unity_serialization;
using UnityEngine;
using JetBrains.Annotations;

namespace Assets.Code.GameType {
	[Serializable, AdvancedInspector.AdvancedInspector(true)]
	public class GameIAPs : IMB_OnValidate {
		[Serializable, AdvancedInspector.AdvancedInspector(true)]
		public class NoAdsIAP : PermanentIAP {
			/// <summary>
			/// These defaults apply when a new instance is created; values saved in an asset are
			/// then deserialized over them.
			/// </summary>
			public NoAdsIAP() : base(new IAPListing {
				title = "Turn Ads Off - Forever!"
			}, new Price(149), "no_ads", Option<SweetPricingGroup>.None) {
			}
		}

		[Serializable, AdvancedInspector.AdvancedInspector(true)]
		public class FullGameIAP : PermanentIAP {
			public FullGameIAP() : base(new IAPListing {
				title = "Unlock All Content - Full Game Experience!"
			}, new Price(599), "all_content", Option<SweetPricingGroup>.None) {
			}
		}

		[Serializable, AdvancedInspector.AdvancedInspector(true)]
		public class ExpBoostIAP : PermanentIAP {
			public ExpBoostIAP() : base(new IAPListing {
				title = "Experience Boost - Level Up 2x Faster!"
			}, new Price(99), "experience_boost", Option<SweetPricingGroup>.None) {
			}
		}

		[SerializeField, FormerlySerializedAs("noAds")] private NoAdsIAP _noAds;
		[SerializeField, FormerlySerializedAs("fullGame")] private FullGameIAP _fullGame;
		/// <summary>
		/// A concrete non-generic subclass gives Unity a serializable type for the optional
		/// experience-boost IAP.
		/// </summary>
		[Serializable] public class ExpBoostIAPOpt : UnityOption<ExpBoostIAP> {}
		[SerializeField, NotNull] private ExpBoostIAPOpt _expBoostIapOpt;
		[SerializeField, NotNull] private SubscriptionPlans _subscriptionPlans;

		/// <summary>
		/// A new array is built on each access, so keys always come from the current field values.
		/// </summary>
		private UnvalidatedIAP[] baseIaps => new UnvalidatedIAP[] {
			new UnvalidatedIAP($"{nameof(GameIAPs)}.{nameof(_noAds)}", _noAds),
			new UnvalidatedIAP($"{nameof(GameIAPs)}.{nameof(_fullGame)}", _fullGame)
		};

		/// <summary>
		/// The experience-boost IAP is not part of this list. On Google Play the subscription plans
		/// must be set, each plan gets a "GameIAPs._subscriptionPlans." prefix, and the plans go
		/// after the two base items.
		/// </summary>
		public UnvalidatedIAP[] all(IAP.StoreKind store) {
			var xs = baseIaps;
			if (store == IAP.StoreKind.GooglePlay) {
				xs = xs.concat(_subscriptionPlans.assertIsSet(nameof(_subscriptionPlans)).all
						.Select(_ => _.withPrefix($"{nameof(GameIAPs)}.{nameof(_subscriptionPlans)}."))
						.ToArray());
			}
			return xs;
		}

		public void OnValidate() {
			foreach (var iap in baseIaps) iap.iap.onValidate();
			// Unlike all, validation skips subscription plans when they are null.
			_subscriptionPlans?.onValidate();
		}
        public NoAdsIAP noAds { get { return _noAds; } }
		public FullGameIAP fullGame { get { return _fullGame; } }
		public ExpBoostIAPOpt expBoostIapOpt { get { return _expBoostIapOpt; } }
		public SubscriptionPlans subscriptionPlans => _subscriptionPlans;
	}
}
