// Stand-in for the Unity engine: ScriptableObject, a data asset.
using System;

namespace UnityEngine {
  public class ScriptableObject : Object {
    protected ScriptableObject() { }

    public static T CreateInstance<T>() where T : ScriptableObject => (T) CreateInstance(typeof(T));
    public static ScriptableObject CreateInstance(Type type) {
      // An abstract type throws here, whereas Unity returns null.
      var so = (ScriptableObject) Activator.CreateInstance(type, true);
      so.name = "";
      EngineHost.register(so);
      EngineHost.send(so, "Awake");
      EngineHost.send(so, "OnEnable");
      return so;
    }
  }
}
