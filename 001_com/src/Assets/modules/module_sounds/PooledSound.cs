/*
 * Pooled holder of one AudioSource that returns itself to its pool when playback ends or its bound
 * scene unloads. A null _pool marks it as idle, which turns stop and Update into no-ops. wakeUp
 * bumps _id on each borrow, so handles from earlier borrows stop matching.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Pools;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.modules.module_sounds {
  public class PooledSound : MonoBehaviour, IMB_Awake, IMB_Update {
    AudioSource _audioSource;
    int _id;
    GameObjectPool<PooledSound> _pool;
    Option<Scene> _playInScene = F.none_;

    public AudioSource audioSource => _audioSource;
    public int        id          => _id;

    public void Awake() {
      _audioSource = gameObject.AddComponent<AudioSource>();
    }

    public void wakeUp(GameObjectPool<PooledSound> pool, Option<Scene> playInScene) {
      _id++;
      _pool = pool;
      _playInScene = playInScene;
    }

    public void Update() {
      if(_pool == null) return;

      if(!_audioSource.isPlaying) stop();
      // With no scene bound, the sound keeps playing across scene changes.
      if(_playInScene.valueOut(out var playInScene) && !playInScene.isLoaded) stop();
    }

    public void stop() {
      if(_pool == null) return;
      _audioSource.Stop();
      _audioSource.clip = null;

      _pool.release(this);
      _pool = null;
      _playInScene = F.none_;
    }
  }
}
