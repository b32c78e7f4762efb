// Stand-in for the Unity engine: UnityEngine.Object, the base of every engine object.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public class Object {
    internal static int nextId = 1;
    internal int id = nextId++;
    internal bool destroyed;
    string _name;

    public virtual string name { get => _name ?? ""; set => _name = value; }
    public HideFlags hideFlags { get; set; }
    public int GetInstanceID() => id;

    internal static bool alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

    public static implicit operator bool(Object o) => alive(o);
    public static bool operator ==(Object a, Object b) {
      var aa = alive(a); var ba = alive(b);
      if (!aa || !ba) return aa == ba;
      return ReferenceEquals(a, b);
    }
    public static bool operator !=(Object a, Object b) => !(a == b);
    public override bool Equals(object other) =>
      other is Object o ? this == o : (other == null && !alive(this));
    public override int GetHashCode() => id;
    public override string ToString() => $"{name} ({GetType().FullName})";

    // Instantiate

    public static T Instantiate<T>(T original) where T : Object => (T) Cloner.clone(original, null, false, null);
    public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
    public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
      (T) Cloner.clone(original, parent, worldPositionStays, null);
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
      (T) Cloner.clone(original, null, false, (position, rotation));
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
      (T) Cloner.clone(original, parent, false, (position, rotation));

    // Destroy

    public static void Destroy(Object obj) => Destroy(obj, 0f);
    public static void Destroy(Object obj, float t) {
      if (!alive(obj)) return;
      EngineHost.scheduleDestroy(obj, t);
    }
    public static void DestroyObject(Object obj) => Destroy(obj);
    public static void DestroyImmediate(Object obj) => EngineHost.destroyNow(obj);

    public static void DontDestroyOnLoad(Object target) {
      var go = target as GameObject ?? (target as Component)?.gameObject;
      // Given a child, this marks its root here, whereas Unity logs a warning for an object that
      // is not a root.
      if (go) go.transform.root.gameObject.dontDestroyOnLoad = true;
    }

    // Find

    public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
    public static T[] FindObjectsOfType<T>() where T : Object {
      var res = new List<T>();
      foreach (var go in EngineHost.liveObjects()) {
        if (!go.activeInHierarchy) continue;
        if (go is T g) res.Add(g);
        foreach (var c in go.components)
          if (alive(c) && c is T t) res.Add(t);
      }
      foreach (var so in EngineHost.liveAssets())
        if (so is T t) res.Add(t);
      return res.ToArray();
    }
  }

  [Flags]
  public enum HideFlags {
    None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16,
    HideAndDontSave = 61
  }
}
