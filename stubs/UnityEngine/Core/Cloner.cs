// Stand-in for the Unity engine: what Object.Instantiate does, copying a hierarchy with its
// components and their serialized fields, references inside the copy pointed at the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
  static class Cloner {
    static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
    static readonly HashSet<Type> coreTypes = new HashSet<Type> {
      typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(ScriptableObject)
    };

    internal static Object clone(Object original, Transform parent, bool worldStays, (Vector3 pos, Quaternion rot)? at) {
      if (!Object.alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
      var srcGo = original as GameObject ?? (original as Component)?.gameObject;
      if (srcGo == null) return cloneAsset(original);

      var map = new Dictionary<Object, Object>();
      var go = copyHierarchy(srcGo, map);
      go.name = srcGo.name + "(Clone)";
      foreach (var pair in map)
        if (pair.Key is Component c && !(c is Transform) || pair.Key is RectTransform) copyFields(pair.Key, pair.Value, map, 0);

      var t = go.transform; var src = srcGo.transform;
      if (at != null) {
        t.SetParent(parent, false);
        t.position = at.Value.pos; t.rotation = at.Value.rot;
      } else if (parent == null || worldStays) {
        // the copy keeps the original's place in the world
        t.localPosition = src.position; t.localRotation = src.rotation; t.localScale = src.lossyScale;
        t.SetParent(parent, true);
      } else t.SetParent(parent, false);
      EngineHost.refreshHierarchy(go);
      return map[original];
    }

    static GameObject copyHierarchy(GameObject src, Dictionary<Object, Object> map) {
      var go = new GameObject(src.name, src.transform is RectTransform) { layer = src.layer, tag = src.tag };
      go._activeSelf = src._activeSelf;
      map[src] = go;
      var st = src.transform; var t = go.transform;
      map[st] = t;
      t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
      foreach (var c in src.components)
        if (Object.alive(c) && !(c is Transform)) {
          var copy = (Component) Activator.CreateInstance(c.GetType(), true);
          copy.gameObject = go;
          go.components.Add(copy);
          map[c] = copy;
          if (c is Behaviour b) ((Behaviour) copy).enabledSilently(b.enabled);
        }
      foreach (var ch in st.children) {
        var cc = copyHierarchy(ch.gameObject, map);
        cc.transform._parent = t;
        t.children.Add(cc.transform);
      }
      return go;
    }

    static Object cloneAsset(Object original) {
      var copy = (Object) create(original.GetType());
      copy.id = Object.nextId++;
      copyFields(original, copy, new Dictionary<Object, Object> { [original] = copy }, 0);
      copy.name = original.name + "(Clone)";
      if (copy is ScriptableObject so) {
        EngineHost.register(so);
        EngineHost.send(so, "Awake");
        EngineHost.send(so, "OnEnable");
      }
      return copy;
    }

    // with its constructor where it has one, so fields Unity does not copy keep their initial values
    static object create(Type type) =>
      type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
        ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);

    static FieldInfo[] fields(Type type) {
      if (fieldCache.TryGetValue(type, out var fs)) return fs;
      var list = new List<FieldInfo>();
      for (var t = type; t != null && !coreTypes.Contains(t) && t != typeof(object); t = t.BaseType)
        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
          if (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.IsInitOnly && !engineType(t)) continue;
          // the engine's own holders copy all their state; the game's classes what Unity serializes
          if (engineType(t) || (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute))) list.Add(f);
        }
      return fieldCache[type] = list.ToArray();
    }

    static bool engineType(Type t) => t.Assembly == typeof(Object).Assembly;

    static void copyFields(object src, object dst, Dictionary<Object, Object> map, int depth) {
      foreach (var f in fields(src.GetType())) f.SetValue(dst, remap(f.GetValue(src), map, depth));
    }

    static object remap(object v, Dictionary<Object, Object> map, int depth) {
      switch (v) {
        case null: return null;
        case Object o: return map.TryGetValue(o, out var copy) ? copy : o;
        case string _: return v;
        case Array a: {
          var res = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
          for (var i = 0; i < a.Length; i++) res.SetValue(remap(a.GetValue(i), map, depth), i);
          return res;
        }
      }
      var type = v.GetType();
      // A struct is copied whole, so Object references and lists inside it still point at the
      // original's; Unity serializes a [Serializable] struct field by field and remaps references
      // inside it like any other field.
      if (type.IsValueType || depth >= 10) return v;
      if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
        var res = (IList) Activator.CreateInstance(type);
        foreach (var x in (IList) v) res.Add(remap(x, map, depth));
        return res;
      }
      if (type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type) && !(v is IEnumerable)) {
        var res = create(type);
        copyFields(v, res, map, depth + 1);
        return res;
      }
      // Any other reference, such as a Dictionary or an instance of a class without
      // [Serializable], is shared between original and copy here; Unity does not serialize such a
      // field, so its copy keeps the value that its constructor gave.
      return v;
    }
  }
}
