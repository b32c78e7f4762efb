/*
 * Concrete serializable subclass binding TagPrefab to FreeCoinsPopup, adding no members.
 */
using com.beltelor.TLPLib.Data;
using UnityEngine;

namespace Assets.Code.Screens.LevelFinish {
  [System.Serializable]
  public class FreeCoinsPopupPrefab : TagPrefab<FreeCoinsPopup> {}
}
