/*
 * A serializable prefab reference typed to FreeCoinsBinding.
 */
using System;
using com.beltelor.TLPLib.Data;

namespace Assets.Code.Screens {
  [Serializable]
  public class FreeCoinsBindingPrefab : TagPrefab<FreeCoinsBinding> {}
}
