/*
 * Prefab references for shared UI: back button, dialog, optional revive popup, world-select button
 * and buy-all banner, exposed read-only except the two public fields.
 */
using System;
using Assets.Code.Screens;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.unity_serialization;
using JetBrains.Annotations;
using Assets.Code.Screens.Bindings;
using UnityEngine;

namespace Assets.Code.GameType {
	public class GamePrefabs : MonoBehaviour {
		/// <summary>
		/// Non-generic wrapper so Unity can serialize the optional revive popup.
		/// </summary>
		[Serializable] class UnityOptionRevivePopupBinding : UnityOption<RevivePopupBinding> { }

		[NotNull] public RectTransform backButton;
		[NotNull] public DialogBinding dialogPrefab;
		[SerializeField, NotNull] private UnityOptionRevivePopupBinding _revivePopupPrefab;
		[SerializeField, NotNull] private WorldButton _worldSelectButtonPrefab;
		[SerializeField, NotNull] private BuyAllBanner _buyAllBannerPrefab;

		/// <summary>
		/// An unset popup stays None; a set one is wrapped with TagPrefab.a.
		/// </summary>
		public Option<TagPrefab<RevivePopupBinding>> revivePopupPrefab => _revivePopupPrefab.value.map(TagPrefab.a);
		public WorldButton worldSelectButtonPrefab => _worldSelectButtonPrefab;
		public BuyAllBanner buyAllBannerPrefab => _buyAllBannerPrefab;
	}
}
