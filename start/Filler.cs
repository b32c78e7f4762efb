// What a scene file would hold, in blank: each null serialized field of the game's objects gets a
// blank object of its type (a GameObject, a component on a child object, a ScriptableObject, a
// [Serializable] class, an empty string or array, a blank sprite or texture), recursively, to a
// bounded depth and never a type inside itself. An abstract part is its first kind by name; an id
// the editor gives ([UniqueGuid]) is a new one. Objects of an asset, and fields named for a prefab,
// become prefabs: kept out of the scene as registered assets. An option's unset value stays empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Code;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.UI;

static class Filler {
  const BindingFlags FIELDS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
  const int DEPTH = 8;
  static readonly Assembly game = typeof(Main).Assembly, stubs = typeof(GameObject).Assembly;
  static bool ours(Type t) => t.Assembly == game || t.Assembly == stubs;
  static readonly HashSet<object> visited = new HashSet<object>(ReferenceEqualityComparer.Instance);
  static readonly List<Type> making = new List<Type>();
  static int prefabs;

  public static A fill<A>(A obj) {
    fill(obj, obj is Component c ? c.transform : null);
    return obj;
  }

  /// <summary>Fills an object that is no component with blank objects under the parent, in its scene.</summary>
  public static A fillUnder<A>(A obj, Transform parent) {
    fill((object) obj, parent);
    return obj;
  }

  /// <summary>A blank prefab of that type.</summary>
  public static A prefab<A>(string name) where A : Component => (A) blank(typeof(A), name, null);

  static bool serialized(FieldInfo f) =>
    (f.IsPublic || f.IsDefined(typeof(SerializeField))) && (f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly && !f.IsLiteral
    && !f.Name.StartsWith("<");

  // an option's value and an either's other side are not read
  static bool unread(object obj, Type t, FieldInfo f) {
    bool flag(string name) => t.GetField(name, FIELDS) is FieldInfo b && b.FieldType == typeof(bool) && (bool) b.GetValue(obj);
    return f.Name == "_value" && t.GetField("_isSome", FIELDS) != null && !flag("_isSome")
      || f.Name == "_a" && t.GetField("_isA", FIELDS) != null && !flag("_isA")
      || f.Name == "_b" && flag("_isA");
  }

  static void fill(object obj, Transform parent) {
    if (obj == null || !visited.Add(obj)) return;
    if (obj is GameObject go) { foreach (var c in go.GetComponents<Component>()) fill(c, go.transform); return; }
    if (obj is IList list && !(obj is Array a && a.Rank > 1)) { foreach (var x in list) fill(x, home(x, parent)); return; }
    if (!ours(obj.GetType())) return;
    for (var t = obj.GetType(); t != null && ours(t); t = t.BaseType)
      foreach (var f in t.GetFields(FIELDS)) {
        if (!serialized(f) || unread(obj, t, f)) continue;
        var v = f.GetValue(obj);
        // the editor gives each asset its own id
        if (f.GetCustomAttributes().Any(a => a.GetType().Name == "UniqueGuidAttribute")) {
          if (f.FieldType == typeof(byte[]) && (v as byte[])?.Length != 16) f.SetValue(obj, v = Guid.NewGuid().ToByteArray());
          if (f.FieldType == typeof(string) && string.IsNullOrEmpty((string) v)) f.SetValue(obj, v = Guid.NewGuid().ToString());
        }
        var prefab = parent == null || f.Name.ToLowerInvariant().Contains("prefab");
        if (v == null) {
          v = blank(f.FieldType, f.Name.TrimStart('_'), prefab ? null : parent);
          if (v == null) continue;
          f.SetValue(obj, v);
        } else if (f.FieldType.IsValueType && ours(f.FieldType) && (f.FieldType.Attributes & TypeAttributes.Serializable) != 0) {
          fill(v, parent);
          f.SetValue(obj, v);
          continue;
        }
        fill(v, home(v, parent));
      }
  }

  // where the blank objects an object holds go
  static Transform home(object v, Transform parent) =>
    v is Component c ? c.transform : v is GameObject g ? g.transform : v is ScriptableObject ? null : parent;

  // A blank object of the type: under the parent in a scene, or a prefab of its own.
  static object blank(Type type, string name, Transform parent) {
    if (type == typeof(string)) return "";
    if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
    if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(4, 4);
    if (type.IsArray) return type.GetArrayRank() == 1 ? Array.CreateInstance(type.GetElementType(), 0) : null;
    // an abstract part of a scene or asset is one of its kinds: the first by name
    if (type.IsAbstract && typeof(Object).IsAssignableFrom(type) && type.Assembly == game)
      type = game.GetTypes().Where(t => type.IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters)
        .OrderBy(t => t.FullName).FirstOrDefault() ?? type;
    if (type.IsValueType || type.IsAbstract || type.IsInterface || typeof(Delegate).IsAssignableFrom(type)) return null;
    if (making.Count >= DEPTH || making.Contains(type)) return null;
    making.Add(type);
    try {
      if (typeof(ScriptableObject).IsAssignableFrom(type)) return fill(ScriptableObject.CreateInstance(type));
      if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) {
        // a rect transform serves both a canvas' objects and the world's
        var go = new GameObject(name, typeof(RectTransform));
        if (parent) go.transform.SetParent(parent, false);
        else go.SetActive(false);
        var c = type == typeof(GameObject) ? go : type == typeof(Transform) ? go.transform : (object) addComponent(go, type);
        fill(c);
        // the editor makes a control's image its target graphic
        if (c is Selectable s && !s.targetGraphic) s.targetGraphic = go.GetComponent<Image>() ?? go.AddComponent<Image>();
        if (!parent) {
          EngineHost.registerResource("prefabs/" + name + "#" + prefabs++, go);
          go.SetActive(true);
        }
        return c;
      }
      if ((type.Attributes & TypeAttributes.Serializable) == 0 && !(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))) return null;
      // as the engine's serializer does, a class without a constructor of no arguments is made without one
      var o = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) == null
        ? System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type) : Activator.CreateInstance(type, true);
      fill(o, parent);
      return o;
    } finally { making.RemoveAt(making.Count - 1); }
  }

  static Component addComponent(GameObject go, Type type) =>
    type == typeof(RectTransform) ? go.AddComponent<RectTransform>() ?? go.transform
      : (Component) typeof(GameObject).GetMethod(nameof(GameObject.AddComponent), Type.EmptyTypes).MakeGenericMethod(type).Invoke(go, null);
}
