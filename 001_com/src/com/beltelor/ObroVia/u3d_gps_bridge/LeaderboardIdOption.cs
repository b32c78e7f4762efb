/*
 * Non-generic subclass of UnityOption<LeaderboardId>, marked Serializable for Unity serialization.
 */
using System;
using com.beltelor.TLPLib.unity_serialization;

namespace com.beltelor.ObroVia.u3d_gps_bridge {
  [Serializable]
  public class LeaderboardIdOption : UnityOption<LeaderboardId> {}
}
