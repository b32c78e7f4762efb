/*
 * On Start, spawns one randomly chosen prefab. It is either made a child snapped to this object's
 * origin with unit local scale, or left unparented at this object's world position.
 */
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Logger;
using UnityEngine;

namespace Assets.Code.Utils {
  public class RandomObjectSpawner : MonoBehaviour, IMB_Start {
    [SerializeField] bool inheritRotation;
    public bool inheritTransform = true;

    [SerializeField] GameObject[] prefabs;

    public void Start() {
      if (prefabs == null || prefabs.Length == 0) {
        Log.d.warn($"No prefabs set for {nameof(RandomObjectSpawner)} in game object '{name}'.");
        return;
      }

      var go = Instantiate(prefabs[Random.Range(0, prefabs.Length)]);

      if (!inheritTransform) {
        go.transform.parent = null;
        go.transform.position = gameObject.transform.position;
      }
      else {
        // Assigning parent keeps the world pose, so the position and scale are reset explicitly;
        // rotation is reset only when inheritRotation is false.
        go.transform.parent = transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        if (!inheritRotation) go.transform.localRotation = Quaternion.identity;
      }
    }
  }
}
