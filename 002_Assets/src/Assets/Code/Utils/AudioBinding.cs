/*
 * Plays a clip on audioSource for a set time, then 0.1 seconds after it clears and stops the
 * source and hands this binding to release, which must be set. FixedUpdate fades the volume.
 * play(Audio) keeps any loop or fade left from earlier, so reset must run first.
 */
using UnityEngine;
using System;
using com.beltelor.TLPLib.Concurrent;

namespace Assets.Code.Utils {
	public class AudioBinding : MonoBehaviour {
		public AudioSource audioSource;
		const float setExponent = 1.660964f, getExponent = 0.60206f;
		float fadeInDuration;
		float fadeOutDuration;
		float endTime;
		float startTime;
		float maxVolume;
		public Action<AudioBinding> release;

		void Awake() { DontDestroyOnLoad(this); }

		public void play(Audio audio) {
			var duration = audio.clip.length;

			startTime = Time.unscaledTime;
			endTime = Time.unscaledTime + duration;
			audioSource.volume = maxVolume = audio.volume;
			audioSource.clip = audio.clip;
			audioSource.Play();
			
			ASync.WithDelay(duration + 0.1f, finish);
		}

		public void play(AudioWithFade audio, float duration) {
			fadeInDuration = audio.fadeInDuration;
			fadeOutDuration = audio.fadeOutDuration;

			startTime = Time.unscaledTime;
			endTime = Time.unscaledTime + duration;
			audioSource.volume = maxVolume = audio.volume;
			audioSource.clip = audio.clip;
			if (audio.startAtRandomAndLoop) {
				audioSource.time = UnityEngine.Random.value * audio.clip.length;
				audioSource.loop = true;
			}
			// Applies the fade before playback starts, so a fade-in begins at volume 0 rather than
			// at maxVolume.
			FixedUpdate();
			audioSource.Play();

			ASync.WithDelay(duration + 0.1f, finish);
		}

		// Fade
		void FixedUpdate() {
			if (fadeOutDuration != 0 || fadeInDuration != 0) {
				var targetVolume = 1.0f;
				if (fadeOutDuration != 0) {
					targetVolume = Mathf.Min(targetVolume, (endTime - Time.unscaledTime) / fadeOutDuration);
				}
				if (fadeInDuration != 0) {
					targetVolume = Mathf.Min(targetVolume, (Time.unscaledTime - startTime) / fadeInDuration);
				}
				targetVolume *= maxVolume;
				// For example, with fadeOut 2, 1 second left and maxVolume 0.8, the target is 0.5
				// × 0.8 = 0.4, which is raised to setExponent. At full level the volume stays at
				// maxVolume.
				if (targetVolume < maxVolume) { audioSource.volume = Mathf.Pow(Mathf.Clamp01(targetVolume), setExponent); }
			}
		}

		void finish() {
			audioSource.clip = null;
			audioSource.Stop();
			release(this);
		}

		public void reset() {
			audioSource.loop = false;
			fadeInDuration = fadeOutDuration = 0;
		}
	}
}
