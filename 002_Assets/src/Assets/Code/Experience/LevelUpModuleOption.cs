/*
 * Serializable wrapper that lets a LevelUpModule be held in a field as a UnityOption.
 */
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Concurrent;
using Assets.Code.Screens.Events;
using com.beltelor.TLPLib.Components.BlockBar;
using com.beltelor.TLPLib.Components.gradient;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using com.beltelor.TLPLib.Tween.fun_tween;
using com.beltelor.TLPLib.unity_serialization;

namespace Assets.Code.Experience {
    [System.Serializable]
    public class LevelUpModuleOption : UnityOption<LevelUpModule> { }
}
