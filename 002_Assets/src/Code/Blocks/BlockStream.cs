/*
 * Spawns copies of a block prefab at its own position, parented under itself. It also registers
 * itself in a shared static tracker while enabled.
 */
using AdvancedInspector;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.unity_serialization;
using UnityEngine;
using UnityEngine.Serialization;
using DG.Tweening;

namespace Code.Blocks {
  public class BlockStream : MonoBehaviour, IMB_OnEnable, IMB_OnDisable {
    [SerializeField]
    Block spawn;
    // Time interval between block spawning
    [SerializeField, FormerlySerializedAs("spawnTime")]
    float _spawnTime;

    public void spawnBlock() {
      // Instantiate Object
      Instantiate(spawn, transform.position, Quaternion.identity, transform);
    }

    /// <summary>
    /// Holds the streams that are currently enabled; OnEnable and OnDisable keep it in step with
    /// this component's active state.
    /// </summary>
    public static readonly ActiveInstanceTracker<BlockStream> instances = new ActiveInstanceTracker<BlockStream>();

    public void OnEnable() {
      instances.onEnable(this);
    }

    public void OnDisable() {
      instances.onDisable(this);
    }

    public float spawnTime => _spawnTime;
  }
}
