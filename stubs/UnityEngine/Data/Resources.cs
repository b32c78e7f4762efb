// Stand-in for the Unity engine: Resources, answering with what the host registered under a path.
using System;

namespace UnityEngine {
  public static class Resources {
    public static T Load<T>(string path) where T : Object => (T) load(path, typeof(T));
    static Object load(string path, Type type) {
      if (!EngineHost.resources.TryGetValue(path, out var obj) || !obj) return null;
      if (type.IsInstanceOfType(obj)) return obj;
      return obj is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
    }
    public static void UnloadAsset(Object assetToUnload) { }
    public static AsyncOperation UnloadUnusedAssets() {
      var op = new AsyncOperation();
      op.finish();
      return op;
    }
  }
}
