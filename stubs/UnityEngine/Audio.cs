// Stand-in for the Unity engine: audio (AudioSource, AudioClip, AudioListener, AudioSettings and
// UnityEngine.Audio's mixer group). There is no sound card: a source holds its settings and keeps
// only the clock of what it plays, so a clip stops playing once its length has passed.
using System;

namespace UnityEngine {
  public sealed class AudioClip : Object {
    public float length { get; set; }
  }

  public sealed class AudioSource : Behaviour {
    public AudioClip clip { get; set; }
    public float volume { get; set; } = 1;
    public float pitch { get; set; } = 1;
    public bool loop { get; set; }
    public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

    bool playing;
    double startedAt;

    float startTime;
    /// <summary>The playback position in seconds; set before Play, it is where playing starts.</summary>
    public float time {
      get {
        if (!isPlaying) return startTime;
        var t = startTime + (float) (AudioSettings.dspTime - startedAt);
        return loop && clip.length > 0 ? t % clip.length : Math.Max(t, 0);
      }
      set {
        if (isPlaying) startedAt = AudioSettings.dspTime;
        startTime = value;
      }
    }

    public bool isPlaying =>
      playing && clip != null && (loop || AudioSettings.dspTime < startedAt + clip.length - startTime);

    public void Play() { PlayScheduled(AudioSettings.dspTime); }
    public void PlayScheduled(double time) { playing = true; startedAt = time; }
    public void Stop() { playing = false; startTime = 0; }
  }

  public sealed class AudioListener : Behaviour {
    public static float volume { get; set; } = 1;
  }

  public static class AudioSettings {
    /// <summary>The audio clock, which here follows the unscaled game time.</summary>
    public static double dspTime => Time.unscaledTime;
  }
}

namespace UnityEngine.Audio {
  public class AudioMixerGroup : Object { }
}
