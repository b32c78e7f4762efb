// Stand-in for the Unity engine: GameObject, a named holder of components with an active flag.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine {
  public sealed class GameObject : Object {
    internal readonly List<Component> components = new List<Component>();
    internal bool _activeSelf = true, dontDestroyOnLoad, isAsset;
    internal Scene _scene;

    public int layer { get; set; }
    public string tag { get; set; } = "Untagged";
    public Transform transform { get; internal set; }
    public GameObject gameObject => this;
    public Scene scene => _scene;

    public GameObject() : this("New Game Object") { }
    public GameObject(string name) : this(name, new Type[0]) { }
    public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform))) {
      foreach (var t in components)
        if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
    }
    internal GameObject(string name, bool rect) {
      this.name = name;
      transform = rect ? new RectTransform() : new Transform();
      transform.gameObject = this;
      components.Add(transform);
      EngineHost.register(this);
    }

    public bool activeSelf => _activeSelf;
    public bool activeInHierarchy =>
      alive(this) && !isAsset && _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value) {
      if (_activeSelf == value) return;
      _activeSelf = value;
      EngineHost.refreshHierarchy(this);
    }

    public bool CompareTag(string tag) => this.tag == tag;

    public T AddComponent<T>() where T : Component => (T) AddComponent(typeof(T));
    public Component AddComponent(Type type) {
      if (type == typeof(RectTransform)) {
        if (transform is RectTransform) return null;
        var rt = new RectTransform();
        rt.takeOver(transform);
        components[components.IndexOf(transform)] = rt;
        transform = rt;
        return rt;
      }
      foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
        foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
          if (t != null && GetComponent(t) == null) AddComponent(t);
      var c = (Component) Activator.CreateInstance(type, true);
      c.gameObject = this;
      components.Add(c);
      EngineHost.refresh(c);
      return c;
    }

    public T GetComponent<T>() => (T) (object) GetComponent(typeof(T));
    public Component GetComponent(Type type) => components.FirstOrDefault(c => alive(c) && type.IsInstanceOfType(c));
    public Component GetComponent(string type) => components.FirstOrDefault(c => alive(c) && c.GetType().Name == type);
    public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
    public Component[] GetComponents(Type type) => components.Where(c => alive(c) && type.IsInstanceOfType(c)).ToArray();
    public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

    public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
    public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
    public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
    public Component GetComponentInChildren(Type type, bool includeInactive) =>
      GetComponentsInChildren(type, includeInactive).FirstOrDefault();
    public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
    public T[] GetComponentsInChildren<T>(bool includeInactive) =>
      GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
    public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) {
      results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive));
    }
    public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
    public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);
    public Component[] GetComponentsInChildren(Type type, bool includeInactive) {
      var res = new List<Component>();
      void walk(GameObject go) {
        if (!includeInactive && (go.isAsset ? !go._activeSelf : !go.activeInHierarchy)) return;
        res.AddRange(go.GetComponents(type));
        foreach (var ch in go.transform.children) walk(ch.gameObject);
      }
      walk(this);
      return res.ToArray();
    }

    public T GetComponentInParent<T>() => (T) (object) GetComponentInParent(typeof(T));
    public Component GetComponentInParent(Type type) {
      for (var t = transform; t != null; t = t.parent)
        if (t.gameObject.activeInHierarchy) {
          var c = t.gameObject.GetComponent(type);
          if (c != null) return c;
        }
      return null;
    }
    public T[] GetComponentsInParent<T>(bool includeInactive = false) {
      var res = new List<T>();
      for (var t = transform; t != null; t = t.parent)
        if (includeInactive || t.gameObject.activeInHierarchy) res.AddRange(t.gameObject.GetComponents<T>());
      return res.ToArray();
    }

    public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
    public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
    public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
    public void SendMessage(string methodName, object value, SendMessageOptions options) {
      var found = false;
      foreach (var c in components.ToArray())
        if (c is MonoBehaviour mb && alive(mb)) found |= EngineHost.send(mb, methodName, value);
      if (!found && options == SendMessageOptions.RequireReceiver)
        Debug.LogError($"SendMessage {methodName} has no receiver!");
    }
    public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
      foreach (var mb in GetComponentsInChildren<MonoBehaviour>()) EngineHost.send(mb, methodName, value);
    }

    public static GameObject Find(string name) {
      if (name.Contains("/")) {
        var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
        foreach (var go in EngineHost.liveObjects())
          if (go.transform.parent == null && go.name == parts[0] && go.activeInHierarchy) {
            var t = parts.Length > 1 ? go.transform.Find(parts[1]) : go.transform;
            if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
          }
        return null;
      }
      return EngineHost.liveObjects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
    }
    public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
    public static GameObject FindGameObjectWithTag(string tag) =>
      EngineHost.liveObjects().FirstOrDefault(go => go.tag == tag && go.activeInHierarchy);
    public static GameObject[] FindGameObjectsWithTag(string tag) =>
      EngineHost.liveObjects().Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
  }

  public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
