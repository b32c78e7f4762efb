using com.beltelor.TLPLib.Concurrent;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Blocks.ConsumableItems {
  /// <summary>
  /// The golden duck a placed GoldenDuck item turns into: it lays its eggs at its position, one
  /// every spawnRate seconds, and goes away after the last one.
  /// </summary>
  public class GoldenDuckBehaviour : MonoBehaviour {
    [SerializeField, NotNull] GameObject _eggPrefab;

    public void init(uint eggsToSpawn, float spawnRate) {
      var left = eggsToSpawn;
      if (left == 0) { Destroy(gameObject); return; }
      ASync.EveryXSeconds(spawnRate, this, () => {
        Instantiate(_eggPrefab, transform.position, Quaternion.identity);
        left--;
        if (left == 0) Destroy(gameObject);
        return left > 0;
      });
    }
  }
}
