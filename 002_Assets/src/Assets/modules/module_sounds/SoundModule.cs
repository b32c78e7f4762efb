/*
 * A sound configuration asset, created from the Build/Sound module menu entry, that holds the
 * sounds for the menus, rewards and end of game. Ten single sounds are exposed as Option through
 * F.opt. The three weapon and customization entries are returned as the SoundInfoOption values
 * they are stored as. FormerlySerializedAs keeps assets saved under the older field names loading
 * into the renamed fields.
 */
using JetBrains.Annotations;
using com.beltelor.TLPLib.Functional;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.modules.module_sounds {
	[CreateAssetMenu(menuName = "Build/Sound module")]
	[AdvancedInspector.AdvancedInspector(true)]
	public class SoundModule : ScriptableObject {
		public float startSoundDelay;

		[SerializeField, FormerlySerializedAs("startScreenSound")] private SoundInfo _startScreenSound;
		[SerializeField, FormerlySerializedAs("carScreenSound")] private SoundInfo _carScreenSound;
		[SerializeField, FormerlySerializedAs("levelScreenSound")] private SoundInfo _levelScreenSound;
		[SerializeField, FormerlySerializedAs("levelSelectedSound")] private SoundInfo _levelSelectedSound;
		[SerializeField, FormerlySerializedAs("boxShownSound")] private SoundInfo _boxShownSound;
		[SerializeField, FormerlySerializedAs("wonCoinsSound")] private SoundInfo _wonCoinsSound;
		[SerializeField, FormerlySerializedAs("wonCarSound")] private SoundInfo _wonCarSound;
		[SerializeField, FormerlySerializedAs("finishedAllLevels")] private SoundInfo _finishedAllLevels;
		[SerializeField, FormerlySerializedAs("watchAdToGetMoreCoins")] private SoundInfo _watchAdToGetMoreCoins;
		/// <summary>
		/// Both old names load into this field, so data saved under either one is kept.
		/// </summary>
		[SerializeField, FormerlySerializedAs("getBackForMoreCoinsSound"), FormerlySerializedAs("coinsCountedSound")]
		private SoundInfo _getBackForMoreCoinsSound;
		[SerializeField, NotNull] private SoundInfoOption _weaponUpgradeScreenSound;
		[SerializeField, NotNull] private SoundInfoOption _carCustomizationScreenSound;
		[SerializeField, NotNull] private SoundInfoOption _weaponSelectSound;

		/// <summary>
		/// Each getter wraps the stored value again through F.opt on every call.
		/// </summary>
		public Option<SoundInfo> startScreenSound { get { return F.opt(_startScreenSound); } }
		public Option<SoundInfo> carScreenSound { get { return F.opt(_carScreenSound); } }
		public Option<SoundInfo> levelScreenSound { get { return F.opt(_levelScreenSound); } }
		public Option<SoundInfo> levelSelectedSound { get { return F.opt(_levelSelectedSound); } }
		public Option<SoundInfo> boxShownSound { get { return F.opt(_boxShownSound); } }
		public Option<SoundInfo> wonCoinsSound { get { return F.opt(_wonCoinsSound); } }
		public Option<SoundInfo> wonCarSound { get { return F.opt(_wonCarSound); } }
		public Option<SoundInfo> finishedAllLevels { get { return F.opt(_finishedAllLevels); } }
		public Option<SoundInfo> watchAdToGetMoreCoins { get { return F.opt(_watchAdToGetMoreCoins); } }
		public Option<SoundInfo> getBackForMoreCoinsSound { get { return F.opt(_getBackForMoreCoinsSound); } }

		public SoundInfoOption weaponUpgradeScreenSound { get { return _weaponUpgradeScreenSound; } }
		public SoundInfoOption carCustomizationScreenSound { get { return _carCustomizationScreenSound; } }
		public SoundInfoOption weaponSelectSound { get { return _weaponSelectSound; } }
	}
}
