using System;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.unity_serialization;
using UnityEngine;

namespace Assets.Code.Configuration {
  /// <summary>
  /// An FKRs game config kept as an asset, set on the game type data to override the default
  /// config; the files read none of its members yet.
  /// </summary>
  public class FkrsGameCfgDataSO : ScriptableObject {}

  /// <summary>
  /// Concrete non-generic subclass so Unity can serialize an optional config asset.
  /// </summary>
  [Serializable] public class UnityOptionFkrsGameCfgDataSO : UnityOption<FkrsGameCfgDataSO> {
  }
}
