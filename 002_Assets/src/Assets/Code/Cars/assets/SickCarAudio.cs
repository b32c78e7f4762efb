/*
 * Asset with the sounds for a sick car: a clip with its own volume, plus sounds for healing and
 * for falling sick. It also has a serializable optional wrapper so that other components can leave
 * it unset.
 */
using System;
using JetBrains.Annotations;
using Assets.modules.module_sounds;
using com.beltelor.TLPLib.unity_serialization;
using UnityEngine;

namespace Assets.Code.Cars.assets {
  [CreateAssetMenu(menuName = "Game/Audio Data/Sick Car")]
  public class SickCarAudioData : ScriptableObject {
    [SerializeField] private float _sickVolume = 1f;

    [SerializeField, NotNull] private AudioClip _sickAudio;
    [SerializeField, NotNull] private SoundInfo _healSound;
    [SerializeField, NotNull] private SoundInfo _gotSickSound;

    public AudioClip sickAudio => _sickAudio;
    public float sickVolume => _sickVolume;
    public SoundInfo healSound => _healSound;
    public SoundInfo gotSickSound => _gotSickSound;
  }

  [Serializable]
  public class CarAudioSickDataSOOption : UnityOption<SickCarAudioData> {
    /// <summary>
    /// The parameterless constructor serves the serializer, while the other builds the wrapper from
    /// an existing option in code.
    /// </summary>
    [PublicAPI] public CarAudioSickDataSOOption(){}
    
    [PublicAPI] public CarAudioSickDataSOOption(com.beltelor.TLPLib.Functional.Option<SickCarAudioData> value) : base(value) {}
  }
}
