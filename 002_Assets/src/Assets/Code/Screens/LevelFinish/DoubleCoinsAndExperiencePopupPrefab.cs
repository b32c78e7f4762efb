/*
 * Serializable tag prefab reference that holds a DoubleCoinsAndExperiencePopup.
 */
using System;

namespace Assets.Code.Screens.LevelFinish
{
    [Serializable]
    public class DoubleCoinsAndExperiencePopupPrefab : com.beltelor.TLPLib.Data.TagPrefab<DoubleCoinsAndExperiencePopup> { }
}
