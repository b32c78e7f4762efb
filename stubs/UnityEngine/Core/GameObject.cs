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
    internal LinkedListNode<GameObject> node;

    /// <summary>
    /// Any int is stored here, with no range check; Unity accepts only layers 0 to 31.
    /// </summary>
    public int layer { get; set; }
    public string tag { get; set; } = "Untagged";
    public Transform transform { get; internal set; }
    public GameObject gameObject => this;
    public Scene scene => _scene;

    public GameObject() : this("New Game Object") { }
    public GameObject(string name) : this(name, new Type[0]) { }
    public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform))) {
      foreach (var t in components)
        if (t != typeof(Transform) && t != typeof(RectTransform)) addComponent(t);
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

    public T AddComponent<T>() where T : Component => (T) addComponent(typeof(T));
    internal Component addComponent(Type type) {
      if (type == typeof(RectTransform)) {
        if (transform is RectTransform) return null;
        var rt = new RectTransform();
        rt.takeOver(transform);
        components[components.IndexOf(transform)] = rt;
        transform = rt;
        return rt;
      }
      foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
        if (GetComponent(req.type) == null) addComponent(req.type);
      var c = (Component) Activator.CreateInstance(type, true);
      c.gameObject = this;
      components.Add(c);
      EngineHost.refresh(c);
      return c;
    }

    public T GetComponent<T>() => (T) (object) GetComponent(typeof(T));
    public Component GetComponent(Type type) => components.FirstOrDefault(c => alive(c) && type.IsInstanceOfType(c));
    public T[] GetComponents<T>() => components.Where(c => alive(c) && c is T).Cast<T>().ToArray();
    public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false).FirstOrDefault();
    public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
    public T[] GetComponentsInChildren<T>(bool includeInactive) {
      var res = new List<T>();
      void walk(GameObject go) {
        if (!includeInactive && (go.isAsset ? !go._activeSelf : !go.activeInHierarchy)) return;
        res.AddRange(go.GetComponents<T>());
        foreach (var ch in go.transform.children) walk(ch.gameObject);
      }
      walk(this);
      return res.ToArray();
    }
    public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) {
      results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive));
    }
    public T GetComponentInParent<T>() {
      for (var t = transform; t != null; t = t.parent)
        if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent(typeof(T)) is T c) return c;
      return default;
    }
  }
}
