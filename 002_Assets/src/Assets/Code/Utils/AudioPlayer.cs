/*
 * Plays sounds through pooled copies of one AudioBinding prefab. The static play methods go
 * through an instance that init must set first.
 */
using System;
using Smooth.Pools;
using com.beltelor.TLPLib.Extensions;
using Assets.modules.module_sounds;

namespace Assets.Code.Utils
{
    public class AudioPlayer
    {
        private static AudioPlayer instance;
        public static void init(AudioPlayer player) { instance = player; }
        public static void play(Audio audio) { instance.playAudio(audio); }
        public static void play(AudioWithFade audio, float duration) { instance.playAudio(audio, duration); }

        private Pool<AudioBinding> pool;

        public AudioPlayer(AudioBinding binding)
        {
            // The factory runs only on Borrow, after pool is assigned, so each clone's release
            // callback hands it back to this pool; a.reset() is the pool's reset action.
            pool = new Pool<AudioBinding>(
                () => UnityEngine.Object.Instantiate(binding).tap(a => a.release = pool.Release),
                a => a.reset()
            );
        }

        public void playAudio(Audio audio)
        {
            // Returns before borrowing when sounds are turned off, and a null clip never borrows a
            // binding.
            if (!AudioSettings.soundsEnabled.value) return;

            if(audio.clip != null)
                pool.Borrow().play(audio);
        }

        public void playAudio(AudioWithFade audio, float duration)
        {
            if (audio.clip != null)
                pool.Borrow().play(audio, duration);
        }
    }
}
