/*
 * A serializable TagPrefab field type bound to SettingsScreen, with no added members.
 */
using System;
using com.beltelor.TLPLib.Data;

namespace Assets.Code.Screens {
  [Serializable]
  public class SettingsScreenPrefab : TagPrefab<SettingsScreen> {}
}
