// Stand-in for the Unity engine: UnityEngine.SceneManagement, scenes registered by the host with
// the code that builds their objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement {
  public enum LoadSceneMode { Single, Additive }

  public struct Scene : IEquatable<Scene> {
    internal int handle;
    public string name { get; internal set; }
    public string path => name == null ? "" : $"Assets/Scenes/{name}.unity";
    public int buildIndex { get; internal set; }
    public bool isLoaded { get { var h = handle; return h != 0 && SceneManager.loaded.Any(s => s.handle == h); } }
    public bool IsValid() => handle != 0;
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
    static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
    internal static readonly List<Scene> loaded = new List<Scene>();
    static Scene active;
    static int nextHandle = 1;
    static (int index, LoadSceneMode mode, AsyncOperation op)? pending;

    public static event Action<Scene, LoadSceneMode> sceneLoaded;
    public static event Action<Scene> sceneUnloaded;
    public static event Action<Scene, Scene> activeSceneChanged;

    public static int sceneCount => loaded.Count;
    public static int sceneCountInBuildSettings => scenes.Count;

    internal static void register(string name, Action build) {
      scenes.RemoveAll(s => s.name == name);
      scenes.Add((name, build));
    }

    public static Scene GetActiveScene() => active;
    public static bool SetActiveScene(Scene scene) {
      if (!scene.isLoaded) return false;
      var old = active; active = scene;
      activeSceneChanged?.Invoke(old, active);
      return true;
    }
    public static Scene GetSceneAt(int index) => loaded[index];
    public static Scene GetSceneByName(string name) => loaded.FirstOrDefault(s => s.name == name);
    public static Scene GetSceneByPath(string path) => loaded.FirstOrDefault(s => s.path == path);
    public static Scene GetSceneByBuildIndex(int index) => loaded.FirstOrDefault(s => s.buildIndex == index);

    static int indexOf(string name) {
      var i = scenes.FindIndex(s => s.name == name || $"Assets/Scenes/{s.name}.unity" == name);
      if (i < 0) Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings");
      return i;
    }

    public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
    public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadScene(indexOf(sceneName), mode);
    public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
    public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) {
      if (sceneBuildIndex >= 0 && sceneBuildIndex < scenes.Count) pending = (sceneBuildIndex, mode, null);
    }

    public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
    public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => LoadSceneAsync(indexOf(sceneName), mode);
    public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
    public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) {
      if (sceneBuildIndex < 0 || sceneBuildIndex >= scenes.Count) return null;
      var op = new AsyncOperation();
      pending = (sceneBuildIndex, mode, op);
      return op;
    }

    public static AsyncOperation UnloadSceneAsync(Scene scene) {
      var op = new AsyncOperation();
      unload(scene);
      op.finish();
      return op;
    }
    public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));

    static void unload(Scene scene) {
      if (!loaded.Remove(scene)) return;
      foreach (var go in EngineHost.roots())
        if (go.scene == scene && !go.dontDestroyOnLoad && !go.isAsset) EngineHost.destroyNow(go);
      sceneUnloaded?.Invoke(scene);
      if (active == scene && loaded.Count > 0) SetActiveScene(loaded[0]);
    }

    // called by the player loop at the start of a frame: a load happens in the frame after the call
    internal static void loadPending() {
      if (pending == null) return;
      var (index, mode, op) = pending.Value;
      if (op != null && !op.allowSceneActivation) return;
      pending = null;
      if (mode == LoadSceneMode.Single) foreach (var s in loaded.ToArray()) unload(s);
      var scene = new Scene { handle = nextHandle++, name = scenes[index].name, buildIndex = index };
      loaded.Add(scene);
      var old = active;
      active = scene;
      Time.levelLoadTime = Time.time;
      scenes[index].build();
      if (mode == LoadSceneMode.Additive && old.isLoaded) active = old;
      if (old != active) activeSceneChanged?.Invoke(old, active);
      sceneLoaded?.Invoke(scene, mode);
      op?.finish();
    }

    internal static void reset() {
      scenes.Clear(); loaded.Clear(); active = default; pending = null;
      sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
    }
  }
}
