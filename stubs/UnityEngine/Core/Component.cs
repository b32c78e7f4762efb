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
    public Component GetComponent(string type) => _gameObject.GetComponent(type);
    public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
    public Component[] GetComponents(Type type) => _gameObject.GetComponents(type);
    public void GetComponents<T>(List<T> results) => _gameObject.GetComponents(results);
    public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();
    public T GetComponentInChildren<T>(bool includeInactive) => _gameObject.GetComponentInChildren<T>(includeInactive);
    public Component GetComponentInChildren(Type type) => _gameObject.GetComponentInChildren(type);
    public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>();
    public T[] GetComponentsInChildren<T>(bool includeInactive) => _gameObject.GetComponentsInChildren<T>(includeInactive);
    public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) =>
      _gameObject.GetComponentsInChildren(includeInactive, results);
    public void GetComponentsInChildren<T>(List<T> results) => _gameObject.GetComponentsInChildren(results);
    public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) =>
      _gameObject.GetComponentsInChildren(type, includeInactive);
    public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();
    public Component GetComponentInParent(Type type) => _gameObject.GetComponentInParent(type);
    public T[] GetComponentsInParent<T>(bool includeInactive = false) => _gameObject.GetComponentsInParent<T>(includeInactive);

    public void SendMessage(string methodName) => _gameObject.SendMessage(methodName);
    public void SendMessage(string methodName, object value) => _gameObject.SendMessage(methodName, value);
    public void SendMessage(string methodName, object value, SendMessageOptions options) =>
      _gameObject.SendMessage(methodName, value, options);
    public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
      _gameObject.BroadcastMessage(methodName, value, options);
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
    public bool useGUILayout { get; set; } = true;

    public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.startCoroutine(this, routine);
    public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
    public Coroutine StartCoroutine(string methodName, object value) =>
      StartCoroutine((IEnumerator) EngineHost.call(this, methodName, value));
    public void StopCoroutine(IEnumerator routine) => EngineHost.stopCoroutines(this, c => c.routine == routine);
    public void StopCoroutine(Coroutine routine) => EngineHost.stopCoroutines(this, c => c == routine);
    public void StopCoroutine(string methodName) => EngineHost.stopCoroutines(this, c => c.methodName == methodName);
    public void StopAllCoroutines() => EngineHost.stopCoroutines(this, c => true);

    public void Invoke(string methodName, float time) => EngineHost.invoke(this, methodName, time, -1);
    public void InvokeRepeating(string methodName, float time, float repeatRate) =>
      EngineHost.invoke(this, methodName, time, repeatRate);
    public void CancelInvoke() => EngineHost.cancelInvoke(this, null);
    public void CancelInvoke(string methodName) => EngineHost.cancelInvoke(this, methodName);
    public bool IsInvoking() => EngineHost.isInvoking(this, null);
    public bool IsInvoking(string methodName) => EngineHost.isInvoking(this, methodName);

    public static void print(object message) => Debug.Log(message);
  }
}
