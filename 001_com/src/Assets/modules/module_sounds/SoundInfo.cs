/*
 * Asset for a one-shot sound that plays a random clip, with random pitch and volume, on a pooled
 * AudioSource and returns a handle to it. Plays are throttled per asset: activeSounds counts, by
 * instance ID, the plays started within the last delayBetweenSounds seconds. A call is refused
 * once that count reaches maxSimultaneousSounds. The chosen PlayIn decides which scene, if any,
 * must stay loaded for the sound to keep playing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AdvancedInspector;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Pools;
using com.beltelor.TLPLib.validations;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

namespace Assets.modules.module_sounds {
  [CreateAssetMenu]
  [AdvancedInspector]
  public partial class SoundInfo : SoundInfoBase {
    public float maxAudioClipLength => clips.Max(a => a.length);

    [SerializeField]
    [NotNull]
    [NonEmpty]
    [Expandable]
    AudioClip[] clips;

    [SerializeField]
    [RangeValue(-3f, 3f)]
    RangeFloat pitchRange = new RangeFloat(1f, 1f);

    [SerializeField]
    [RangeValue(0f, 1f)]
    RangeFloat volumeRange = new RangeFloat(1f, 1f);

    /// <summary>
    /// A single pool is shared by all SoundInfo assets, and borrowed objects are not reparented.
    /// </summary>
    static readonly GameObjectPool<PooledSound> pool =
      GameObjectPool.a(GameObjectPool.Init<PooledSound>.noReparenting(
        "Audio sources", () => new GameObject("Pooled Audio Source").AddComponent<PooledSound>()
      ));

    public partial struct PlayIn {
      /// <summary>
      /// ActiveScene is resolved to whichever scene is active at play time. AllScenes binds no
      /// scene, so scene unloads never stop the sound.
      /// </summary>
      public readonly OneOf<ActiveScene, AllScenes, Scene> playIn;

      PlayIn(OneOf<ActiveScene, AllScenes, Scene> playIn) {
        this.playIn = playIn;
      }

      public static PlayIn activeScene => new PlayIn(new ActiveScene());
      public static PlayIn allScenes => new PlayIn(new AllScenes());
      public static PlayIn given(Scene scene) => new PlayIn(scene);
    }

    public struct AudioOperations {
      public static AudioOperations a(PooledSound pooledSound) =>
        new AudioOperations(pooledSound, pooledSound.id);

      readonly PooledSound pooledSound;
      readonly int id;

      AudioOperations(PooledSound pooledSound, int id) {
        this.pooledSound = pooledSound;
        this.id = id;
      }

      /// <summary>
      /// Is false when the pooled object is destroyed or has been re-borrowed since this handle was
      /// made, because wakeUp changed its id. empty has no object, so every operation on it does
      /// nothing.
      /// </summary>
      bool isValid => pooledSound && pooledSound.id == id;

      public bool isPlaying => isValid && pooledSound.audioSource.isPlaying;

      public void stop() { if(isValid) pooledSound.stop(); }

      /// <summary>Places the playing sound's source at the given point of the world.</summary>
      public void setPosition(Vector3 position) { if(isValid) pooledSound.transform.position = position; }

      /// <summary>
      /// Gives the full length of the clip, not the time left.
      /// </summary>
      public Option<float> currentlyPlayingClipLength() =>
        isPlaying ? pooledSound.audioSource.clip.length.some() : Option<float>.None;

      public static readonly AudioOperations empty = new AudioOperations(null, 0);
    }

    static readonly Dictionary<int, int> activeSounds = new Dictionary<int, int>();

    public int maxSimultaneousSounds = 4;
    public float delayBetweenSounds = 0.2f;

    [PublicAPI]
    public AudioOperations play(float volume = 1f, float delay = 0f) =>
      play(PlayIn.activeScene, volume, delay);

    [PublicAPI]
    public AudioOperations play(UnityEngine.Audio.AudioMixerGroup group, float delay = 0f) =>
      play(PlayIn.activeScene, delay: delay, mixerGroup: group);

    [PublicAPI]
    public AudioOperations play(
      PlayIn playIn, float volume = 1f, float delay = 0f,
      AudioMixerGroup mixerGroup = default
    ) {
      var soundId = GetInstanceID();
      // With maxSimultaneousSounds 4 and delayBetweenSounds 0.2, a fifth call within 0.2 s
      // (unscaled) of the first returns empty. Each slot frees 0.2 s after its play, whether or
      // not the sound is still playing.
      if(!activeSounds.TryGetValue(soundId, out var count) || count < maxSimultaneousSounds) {
        var pooledSound = pool.borrow();

        var playInScene = playIn.playIn.fold<Option<Scene>>(
          activeScene => SceneManager.GetActiveScene().some(),
          allScenes => F.none_,
          scene => scene.some()
        );
        pooledSound.wakeUp(pool, playInScene);

        // Random.Range on floats includes both ends, and the picked volume is scaled by the
        // caller's volume.
        internalPlay(
          clips.random().get, pooledSound.audioSource, UnityEngine.Random.Range(pitchRange.min, pitchRange.max),
          UnityEngine.Random.Range(volumeRange.min, volumeRange.max) * volume, delay: delay, mixerGroup: mixerGroup
        );
        count++;
        activeSounds[soundId] = count;

        ASync.WithDelay(delayBetweenSounds, () => { activeSounds[soundId]--; }, null, TimeScale.UnscaledTime);
        return AudioOperations.a(pooledSound);
      }

      return AudioOperations.empty;
    }

    [AdvancedInspector.Inspect("isPlaying")]
    [UsedImplicitly]
    public void playFromUnityEvent() {
      play();
    }

    /// <summary>
    /// This is the member named by the Inspect attribute on playFromUnityEvent; it is true only
    /// while the application runs.
    /// </summary>
    bool isPlaying => Application.isPlaying;
  }

  [Serializable]
  public class SoundInfoOption : com.beltelor.TLPLib.unity_serialization.UnityOption<SoundInfo> {
    [PublicAPI] public SoundInfoOption() { }
    [PublicAPI]
    public SoundInfoOption(Option<SoundInfo> value) : base(value) { }
  }
}
