// Stand-in for the Unity engine: UnityEngine.SceneManagement, scenes registered by the host with
// the code that builds their objects (by name, or by path like "Assets/Scenes/Main.unity").
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.SceneManagement {
  public enum LoadSceneMode { Single, Additive }

  public struct Scene : IEquatable<Scene> {
    internal int handle;
    internal string _path;
    public string name => _path == null ? null : Path.GetFileNameWithoutExtension(_path);
    public string path => _path ?? "";
    public bool isLoaded { get { var h = handle; return h != 0 && SceneManager.loaded.Any(s => s.handle == h); } }
    public GameObject[] GetRootGameObjects() {
      var h = handle;
      return EngineHost.roots().Where(go => go.scene.handle == h && !go.dontDestroyOnLoad).ToArray();
    }
    public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
    public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
    public bool Equals(Scene o) => handle == o.handle;
    public override bool Equals(object o) => o is Scene s && Equals(s);
    public override int GetHashCode() => handle;
  }

  public static class SceneManager {
    static readonly List<(string path, Action build)> scenes = new List<(string, Action)>();
    internal static readonly List<Scene> loaded = new List<Scene>();
    static Scene active;
    static int nextHandle = 1;
    static readonly List<(int index, LoadSceneMode mode, AsyncOperation op)> pending = new List<(int, LoadSceneMode, AsyncOperation)>();

    static bool matches(string path, string nameOrPath) => path == nameOrPath || Path.GetFileNameWithoutExtension(path) == nameOrPath;

    internal static void register(string path, Action build) {
      scenes.RemoveAll(s => s.path == path);
      scenes.Add((path, build));
    }

    public static int sceneCount => loaded.Count;
    public static Scene GetActiveScene() => active;
    /// <summary>
    /// Unity matches only a scene's full path here. This stub also accepts the bare scene name.
    /// </summary>
    public static Scene GetSceneByPath(string scenePath) => loaded.FirstOrDefault(s => matches(s.path, scenePath));

    static int indexOf(string sceneName) {
      var i = scenes.FindIndex(s => matches(s.path, sceneName));
      if (i < 0) Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings");
      return i;
    }

    // the load happens at the start of the next frame, as in Unity
    public static void LoadScene(string sceneName) {
      var i = indexOf(sceneName);
      if (i >= 0) pending.Add((i, LoadSceneMode.Single, null));
    }
    public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) {
      var i = indexOf(sceneName);
      if (i < 0) return null;
      var op = new AsyncOperation();
      pending.Add((i, mode, op));
      return op;
    }

    public static AsyncOperation UnloadSceneAsync(string sceneName) {
      var op = new AsyncOperation();
      // Unity unloads over later frames. This stub destroys the scene's root objects at once and
      // finishes the operation before returning it.
      unload(loaded.FirstOrDefault(s => matches(s.path, sceneName)));
      op.finish();
      return op;
    }

    static void unload(Scene scene) {
      if (!loaded.Remove(scene)) return;
      foreach (var go in EngineHost.roots())
        if (go.scene == scene && !go.dontDestroyOnLoad) EngineHost.destroyNow(go);
      if (active == scene) active = loaded.FirstOrDefault();
    }

    internal static void loadPending() {
      foreach (var (index, mode, op) in pending.ToArray()) {
        pending.RemoveAt(0);
        if (mode == LoadSceneMode.Single) foreach (var s in loaded.ToArray()) unload(s);
        var scene = new Scene { handle = nextHandle++, _path = scenes[index].path };
        loaded.Add(scene);
        var old = active;
        active = scene;
        scenes[index].build();
        if (mode == LoadSceneMode.Additive && old.isLoaded) active = old;
        op?.finish();
      }
    }

    internal static void reset() { scenes.Clear(); loaded.Clear(); pending.Clear(); active = default; }
  }
}
