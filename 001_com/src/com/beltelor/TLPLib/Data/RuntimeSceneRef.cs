using System;
using System.IO;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data.scenes;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace com.beltelor.TLPLib.Data {
  /// <summary>A scene picked in the inspector, kept by its path for loading at run time.</summary>
  [Serializable]
  public class RuntimeSceneRef {
    [SerializeField] string _scenePath;

    public RuntimeSceneRef() {}

    public string scenePath => _scenePath;
    public SceneName sceneName => new SceneName(Path.GetFileNameWithoutExtension(_scenePath));

    public override string ToString() => $"{nameof(RuntimeSceneRef)}({_scenePath})";
  }

  /// <summary>A scene with a component of type A on one of its root objects.</summary>
  [Serializable]
  public class RuntimeSceneRefWithComponent<A> : RuntimeSceneRef where A : Component {
    /// <summary>Loads the scene (next to the open ones by default); completes with the component once it is loaded.</summary>
    public Future<A> load(LoadSceneMode mode = LoadSceneMode.Additive) => Future<A>.async(p => {
      var op = SceneManager.LoadSceneAsync(scenePath, mode);
      op.completed += _ => {
        var scene = SceneManager.GetSceneByPath(scenePath);
        foreach (var root in scene.GetRootGameObjects()) {
          var a = root.GetComponent<A>();
          if (a) {
            p.complete(a);
            return;
          }
        }
        throw new InvalidOperationException($"Scene {scenePath} has no root object with a {typeof(A)}");
      };
    });
  }
}
