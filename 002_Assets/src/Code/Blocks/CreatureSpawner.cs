using System.Collections.Generic;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using JetBrains.Annotations;
using UnityEngine;

namespace Code.Blocks {
  /// <summary>
  /// Spawns creatures at its position during one part of the day cycle (runOn) and kills the ones
  /// it spawned when the cycle reaches killUponState.
  /// </summary>
  public class CreatureSpawner : MonoBehaviour {
    [SerializeField] DayCycle.State _runOn = DayCycle.State.Night;
    [SerializeField] DayCycle.StateOption _killUponState;
    [SerializeField, NotNull] Creature[] _creaturePrefabs = new Creature[0];
    /// <summary>Seconds between spawns, and the most creatures of this spawner alive at once.</summary>
    [SerializeField] float _spawnInterval = 5f;
    [SerializeField] int _maxCreatures = 3;

    readonly List<Creature> spawned = new List<Creature>();
    System.IDisposable spawning;

    public DayCycle.State runOn => _runOn;
    public DayCycle.StateOption killUponState => _killUponState;

    /// <summary>
    /// Spawns every spawnInterval for as long as currentState stays runOn. DayCycle calls this just
    /// before it switches, so currentState still returns the previous state at this point.
    /// </summary>
    public void start(Fn<DayCycle.State> currentState, BlockGridManager manager) {
      spawning?.Dispose();
      spawning = ASync.EveryXSeconds(_spawnInterval, this, () => {
        if (currentState() != _runOn) return false;
        spawned.RemoveAll(c => !c);
        var pos = transform.position;
        if (spawned.Count < _maxCreatures && !manager.isPositionTaken(manager.worldToGridPos(pos))) {
          foreach (var prefab in _creaturePrefabs.random()) spawned.Add(prefab.clone(pos));
        }
        return true;
      });
    }

    public void killCreatures() {
      foreach (var creature in spawned) if (creature) Destroy(creature.gameObject);
      spawned.Clear();
    }
  }
}
