using System;
using com.beltelor.TLPLib.unity_serialization;

namespace Assets.Code.Screens.PlayUI.Modules {
  /// <summary>
  /// This class is used because Unity serializer does not support generic classes.
  /// 
  /// For option implementation details see 
  ///   `com.beltelor.TLPLib.unity_serialization.UnityOption`.
  /// </summary>
  [Serializable]
  public class RocketBoostModuleOption : UnityOption<RocketBoostModule> {
  }
}
