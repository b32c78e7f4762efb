/*
 * Pairs a world binding with an achievement id, filled by Unity serialization and read-only in
 * code.
 */
using JetBrains.Annotations;

namespace com.beltelor.u3d_gps_bridge {
	[System.Serializable]
	public struct WorldAchievement {
		/// <summary>
		/// NotNull only guides code analysis; nothing here checks it.
		/// </summary>
		[UnityEngine.SerializeField, NotNull] Assets.Code.WorldBinding _world;
		[UnityEngine.SerializeField] ObroVia.u3d_gps_bridge.AchievementId _gpsId;

		public Assets.Code.WorldBinding world { get { return _world; } }
		public ObroVia.u3d_gps_bridge.AchievementId gpsId { get { return _gpsId; } }
	}
}
