/*
 * Asset describing a car's engine sound. It holds an optional start sound, the engine clip with
 * its delay, and its volume and pitch settings. An optional block, when set, limits playback to
 * while gas is pressed and carries its fade speed. Values are only stored and exposed here, and
 * how they are applied is up to the code that reads them.
 */
using System;
using AdvancedInspector;
using Assets.modules.module_sounds;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Cars.assets {
  [CreateAssetMenu(menuName = "Game/Audio Data/Car")]
  public class CarAudioDataSO : ScriptableObject {
    [System.Serializable]
    public class OnlyOnTouch {
      [SerializeField] private float _touchFadeSpeed = 1;

      public float touchFadeSpeed => _touchFadeSpeed;
    }

    [SerializeField, NotNull] private SoundInfoOption _startEngine;
    [SerializeField, NotNull] private AudioClip _audioClip;
    [SerializeField] private float _audioDelay;
    [SerializeField] private float _volume = 1;
    [SerializeField] private float _initialPitch = 0.8f;

    [SerializeField]
    [Help(AdvancedInspector.HelpType.Info, "Only play this sound if player is pressing gas.")]
    private OnlyOnTouchOption _onlyOnTouch;

    [SerializeField] private float _speedPitch = 0.05f;
    [SerializeField] private float _maxPitch = 3;

    /// <summary>
    /// None when the touch-only block is left unset in the inspector.
    /// </summary>
    public Option<OnlyOnTouch> onlyOnTouch => _onlyOnTouch;

    public SoundInfoOption startEngine => _startEngine;
    public AudioClip audioClip => _audioClip;
    public float audioDelay => _audioDelay;
    public float volume => _volume;
    public float initialPitch => _initialPitch;
    public float speedPitch => _speedPitch;
    public float maxPitch => _maxPitch;

    [Serializable]
    private class OnlyOnTouchOption : UnityOption<OnlyOnTouch> {}
  }
}
