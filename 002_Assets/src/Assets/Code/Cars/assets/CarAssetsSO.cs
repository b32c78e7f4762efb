/*
 * Asset created from the inspector that holds a car's selection sound and optional custom engine
 * audio. Both are exposed as options so callers must handle the unset case.
 */
using System;
using AdvancedInspector;
using Assets.modules.module_sounds;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Cars.assets {
  [CreateAssetMenu(menuName = "Game/Car Assets")]
  public class CarAssetsSO : ScriptableObject {
    [SerializeField, NotNull] 
    [Help(AdvancedInspector.HelpType.Info, "Sound that plays when you select a car.")]
    private SoundInfoOption _carSelectSound;

    [SerializeField, NotNull]
    [Help(AdvancedInspector.HelpType.Info, "Running engine sound.")]
    private UnityOptionCarAudio _customCarAudio;

    public Option<SoundInfo> carSelectSound => _carSelectSound;
    public Option<CarAudioDataSO> maybeCustomCarAudio => _customCarAudio.value;

    /// <summary>
    /// Concrete non-generic subclass so that Unity can serialize the optional field.
    /// </summary>
    [Serializable]
    private class UnityOptionCarAudio : UnityOption<CarAudioDataSO> {}
  }
}
