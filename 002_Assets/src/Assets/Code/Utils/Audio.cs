using System;
using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>A clip played once through the audio player, at this volume.</summary>
  [Serializable]
  public class Audio {
    public AudioClip clip;
    [Range(0, 1)] public float volume = 1;
  }

  /// <summary>
  /// A clip played for a given time, faded in and out; it can also start at a random point and
  /// loop, for ambient sounds.
  /// </summary>
  [Serializable]
  public class AudioWithFade {
    public AudioClip clip;
    [Range(0, 1)] public float volume = 1;
    public float fadeInDuration, fadeOutDuration;
    public bool startAtRandomAndLoop;
  }
}
