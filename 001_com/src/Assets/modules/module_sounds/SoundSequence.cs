/*
 * Plays queued sounds one after another. The play method queues a sound and starts playback only
 * when nothing is current. The playSequence method dequeues and plays a sound, then polls it every
 * frame until it stops, clears current and recurses.
 */
using System.Collections.Generic;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace Assets.modules.module_sounds {
  public class SoundSequence {
    readonly Queue<SoundInfo> queue = new Queue<SoundInfo>();
    Option<SoundInfo.AudioOperations> current = Option<SoundInfo.AudioOperations>.None;

    void playSequence() {
      // An empty queue ends the chain and leaves current as None.
      if (queue.Count <= 0) return;
      var sound = queue.Dequeue();
      var audio = sound.play();
      current = audio.some();
      ASync.EveryFrame(() => {
        var result = audio.isPlaying;
        if (!result) {
          current = F.none_;
          playSequence();
        }
        return result;
      });
    }

    public void play(SoundInfo sound) {
      queue.Enqueue(sound);
      // While a sound plays, the new one waits for the frame callback.
      if (current.isNone) playSequence();
    }
  }
}
