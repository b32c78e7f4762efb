/*
 * Base for scatterers that also run in the editor. Each enable destroys the objects spawned
 * earlier, then a subclass run() places new ones through instantiate(). Seeding, hiding of spawned
 * objects and the separate random stream are handled here, so subclasses only choose positions and
 * scales.
 */
using System.Collections.Generic;
using com.beltelor.TLPLib.Components.Interfaces;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Utils {
  [ExecuteInEditMode]
  public abstract class PutRandomlyBase : ReenableOnChange, IMB_OnEnable {
    public bool useFixedSeed;
    public int fixedSeed;
    [NotNull] public GameObject[] prefabs;
    public int count;

    public bool generateInEditMode = true;

    /// <summary>
    /// In the editor, spawned objects are hidden and never saved, so they are rebuilt on enable
    /// instead of being stored in the scene.
    /// </summary>
    private const HideFlags flags =
      HideFlags.HideInHierarchy | HideFlags.HideInInspector | HideFlags.DontSaveInEditor |
      HideFlags.NotEditable | HideFlags.DontSaveInBuild;

    private List<GameObject> goList = new List<GameObject>();

    Random.State prevState;

    protected abstract void run();

    protected virtual void onEnable() { }

    protected virtual bool isValid() { return true; }

    public void OnEnable() {
      clean();
      if (Application.isEditor && !Application.isPlaying && !generateInEditMode)
        return;
      onEnable();
      if (isValid())
        runBase();
    }

    void clean() {
      foreach (var go in goList) destroySafe(go);
      goList.Clear();
    }

    void runBase() {
      prevState = Random.state;
      // Edit mode always seeds, so the preview stays the same across re-enables; the caller's
      // state is restored afterwards.
      var seeded = useFixedSeed || Application.isEditor && !Application.isPlaying;
      if (seeded)
        Random.InitState(fixedSeed);
      run();
      if (seeded)
        Random.state = prevState;
    }

    protected GameObject instantiate() {
      var prefab = prefabs[Random.Range(0, prefabs.Length)];

      // prevState serves as a second stream for Instantiate, which keeps its draws out of the
      // seeded placement sequence.
      var oldState = Random.state;
      Random.state = prevState;
      var go = Instantiate(prefab);
      prevState = Random.state;
      Random.state = oldState;

      go.transform.parent = transform;

      setFlags(go);

      goList.Add(go);
      return go;
    }

    private static void setFlags(GameObject go) {
      if (Application.isEditor)
        foreach (var tr in go.GetComponentsInChildren<Transform>(true))
          tr.gameObject.hideFlags = flags;
    }
  }
}
