// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
  public class Component : Object {
    GameObject _gameObject;
    // lifecycle state kept by EngineHost
    internal bool awoken, enabledNow, started;

    public GameObject gameObject { get => _gameObject; internal set => _gameObject = value; }
    public Transform transform => _gameObject.transform;
    public override string name { get => _gameObject.name; set => _gameObject.name = value; }
    public string tag { get => _gameObject.tag; set => _gameObject.tag = value; }
    public bool CompareTag(string tag) => _gameObject.CompareTag(tag);

    public T GetComponent<T>() => _gameObject.GetComponent<T>();
    public Component GetComponent(Type type) => _gameObject.GetComponent(type);
    public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
    public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();
    public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>();
    public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) =>
      _gameObject.GetComponentsInChildren(includeInactive, results);
    public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();
  }

  public class Behaviour : Component {
    bool _enabled = true;
    public bool enabled {
      get => _enabled;
      set { if (_enabled == value) return; _enabled = value; EngineHost.refresh(this); }
    }
    internal void enabledSilently(bool value) => _enabled = value;
    public bool isActiveAndEnabled => alive(this) && _enabled && gameObject.activeInHierarchy;
  }

  public class MonoBehaviour : Behaviour {
    public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.startCoroutine(this, routine);
    public Coroutine StartCoroutine(string methodName) =>
      EngineHost.startCoroutine(this, (IEnumerator) EngineHost.call(this, methodName, null));
    public void StopCoroutine(Coroutine routine) => EngineHost.stopCoroutines(this, c => c == routine);
    public void StopAllCoroutines() => EngineHost.stopCoroutines(this, c => true);

    public void Invoke(string methodName, float time) => EngineHost.invoke(this, methodName, time);
  }
}
