// Stand-in for the Unity engine: the player loop. Not a Unity name: the start program and the tests
// drive the engine through this (scenes, resources, frames, reset).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
  public static class EngineHost {
    // live GameObjects in creation order; each keeps its node, so removing one is cheap
    static readonly LinkedList<GameObject> objects = new LinkedList<GameObject>();
    static readonly List<ScriptableObject> assets = new List<ScriptableObject>();
    static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
    static readonly List<Coroutine> coroutines = new List<Coroutine>();
    static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
    static readonly List<Invocation> invokes = new List<Invocation>();
    internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
    static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

    class Invocation { public MonoBehaviour owner; public string name; public float at; }

    // The host's part

    public static void registerScene(string name, Action build) => SceneManager.register(name, build);

    public static void registerResource(string path, Object obj) {
      resources[path] = obj;
      if (obj is GameObject go) markAsset(go);
    }

    /// <summary>Set once the game calls Application.Quit; OnApplicationQuit has then been sent at the end of that
    /// frame. The host stops running frames.</summary>
    public static bool quitRequested { get; private set; }
    static bool quitSent;
    internal static void quit() => quitRequested = true;

    public static void runFrames(int n) { for (var i = 0; i < n; i++) frame(); }

    public static void frame() {
      Time.frameCount++;
      SceneManager.loadPending();
      foreach (var mb in startQueue.ToArray())
        if (!Object.alive(mb)) startQueue.Remove(mb);
        else if (mb.isActiveAndEnabled && !mb.started) {
          mb.started = true;
          startQueue.Remove(mb);
          var start = method(mb.GetType(), "Start");
          if (start != null && invoke(mb, start, null) is IEnumerator routine) mb.StartCoroutine(routine);
        }
      while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f) {
        Time.fixedTime += Time.fixedDeltaTime;
        sendAll("FixedUpdate");
      }
      sendAll("Update");
      foreach (var inv in invokes.ToArray())
        if (!Object.alive(inv.owner)) invokes.Remove(inv);
        else if (inv.at <= Time.time) { invokes.Remove(inv); call(inv.owner, inv.name, null); }
      stepCoroutines(false);
      sendAll("LateUpdate");
      stepCoroutines(true);
      foreach (var d in destroys.ToArray())
        if (d.at <= Time.time) { destroys.Remove(d); destroyNow(d.obj); }
      // Only OnApplicationQuit is sent, and every object stays alive; a Unity player that quits
      // goes on to send OnDisable and OnDestroy as it unloads the scene.
      if (quitRequested && !quitSent) { quitSent = true; sendMessage("OnApplicationQuit"); }
      Time.step();
    }

    public static void reset() {
      foreach (var go in objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
      foreach (var so in assets) so.destroyed = true;
      foreach (var r in resources.Values) if (r is GameObject go) markDestroyed(go); else if (r != null) r.destroyed = true;
      objects.Clear(); assets.Clear(); startQueue.Clear(); coroutines.Clear(); destroys.Clear(); invokes.Clear();
      resources.Clear();
      SceneManager.reset();
      Time.reset();
      quitRequested = quitSent = false;
    }

    // Registry

    internal static void register(GameObject go) { go.node = objects.AddLast(go); go._scene = SceneManager.GetActiveScene(); }
    internal static void register(ScriptableObject so) => assets.Add(so);
    static void unregister(GameObject go) { if (go.node?.List != null) objects.Remove(go.node); go.node = null; }
    internal static IEnumerable<GameObject> liveObjects() => objects.ToArray();
    internal static IEnumerable<ScriptableObject> liveAssets() => assets.ToArray();
    internal static IEnumerable<GameObject> roots() => objects.Where(go => go.transform.parent == null).ToArray();

    static void markAsset(GameObject go) {
      var wasActive = go.activeInHierarchy;
      go.isAsset = true;
      unregister(go);
      foreach (Transform ch in go.transform) markAsset(ch.gameObject);
      if (wasActive) refreshHierarchy(go);
    }
    static void markDestroyed(GameObject go) {
      go.destroyed = true;
      foreach (var c in go.components) c.destroyed = true;
      foreach (var ch in go.transform.children) markDestroyed(ch.gameObject);
    }

    // Messages

    static MethodInfo method(Type type, string name) {
      if (methods.TryGetValue((type, name), out var m)) return m;
      for (var t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
        m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
          .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
          .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
      return methods[(type, name)] = m;
    }

    internal static bool send(Object target, string name, object value = null) {
      var m = method(target.GetType(), name);
      if (m == null) return false;
      invoke(target, m, value);
      return true;
    }

    internal static object call(Object target, string name, object value) {
      var m = method(target.GetType(), name);
      if (m != null) return invoke(target, m, value);
      Debug.LogError($"Trying to call method {target.GetType().Name}.{name} that does not exist");
      return null;
    }

    static object invoke(Object target, MethodInfo m, object value) {
      var ps = m.GetParameters();
      var args = ps.Length == 0 ? new object[0]
        : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
      try { return m.Invoke(target, args); }
      catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
    }

    static void sendAll(string name) {
      foreach (var go in objects.ToArray())
        if (go.activeInHierarchy)
          foreach (var c in go.components.ToArray())
            if (c is MonoBehaviour mb && mb.started && mb.enabledNow && Object.alive(mb)) send(mb, name);
    }

    /// <summary>Sends a message by name (OnApplicationPause, OnApplicationQuit, OnTriggerEnter2D, ...) to the
    /// enabled MonoBehaviours of one GameObject, or of every active one when no target is given.</summary>
    public static void sendMessage(string name, object value = null, GameObject target = null) {
      // Only enabled MonoBehaviours get the message here, while Unity also sends trigger and
      // collision messages such as OnTriggerEnter2D to disabled ones, so that they can enable
      // themselves in response.
      foreach (var go in target != null ? new[] { target } : objects.ToArray())
        if (go.activeInHierarchy)
          foreach (var c in go.components.ToArray())
            if (c is MonoBehaviour mb && mb.enabledNow && Object.alive(mb)) send(mb, name, value);
    }

    // Lifecycle

    internal static void refresh(Component c) {
      if (!(c is MonoBehaviour mb) || !Object.alive(mb) || mb.gameObject.isAsset && !mb.awoken) return;
      if (!mb.gameObject.activeInHierarchy) {
        if (mb.enabledNow) { mb.enabledNow = false; send(mb, "OnDisable"); }
        stopCoroutines(mb, _ => true);
        return;
      }
      if (!mb.awoken) {
        mb.awoken = true;
        startQueue.Add(mb);
        send(mb, "Awake");
        if (!Object.alive(mb) || !mb.gameObject.activeInHierarchy) return;
      }
      if (mb.enabled && !mb.enabledNow) { mb.enabledNow = true; send(mb, "OnEnable"); }
      else if (!mb.enabled && mb.enabledNow) { mb.enabledNow = false; send(mb, "OnDisable"); }
    }

    internal static void refreshHierarchy(GameObject go) {
      foreach (var c in go.components.ToArray()) refresh(c);
      foreach (var ch in go.transform.children.ToArray()) refreshHierarchy(ch.gameObject);
    }

    internal static void scheduleDestroy(Object obj, float t) => destroys.Add((obj, Time.time + t));

    internal static void destroyNow(Object obj) {
      if (!Object.alive(obj)) return;
      switch (obj) {
        case GameObject go:
          destroyGameObject(go);
          go.transform._parent?.children.Remove(go.transform);
          break;
        case Transform _:
          Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
          break;
        case Component c:
          destroyComponent(c);
          c.gameObject.components.Remove(c);
          break;
        case ScriptableObject so:
          send(so, "OnDisable"); send(so, "OnDestroy");
          so.destroyed = true;
          assets.Remove(so);
          break;
        default:
          obj.destroyed = true;
          break;
      }
    }

    static void destroyGameObject(GameObject go) {
      foreach (var c in go.components.ToArray()) destroyComponent(c);
      foreach (var ch in go.transform.children.ToArray()) destroyGameObject(ch.gameObject);
      go.destroyed = true;
      unregister(go);
    }

    static void destroyComponent(Component c) {
      if (c is MonoBehaviour mb) {
        if (mb.enabledNow) { mb.enabledNow = false; send(mb, "OnDisable"); }
        if (mb.awoken) send(mb, "OnDestroy");
        stopCoroutines(mb, _ => true);
        cancelInvoke(mb);
        startQueue.Remove(mb);
      }
      c.destroyed = true;
    }

    // Coroutines and invokes

    internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine) {
      if (routine == null) return null;
      if (!owner.gameObject.activeInHierarchy) {
        Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
        return null;
      }
      var c = new Coroutine { owner = owner, routine = routine };
      coroutines.Add(c);
      advance(c);
      return c;
    }

    static void advance(Coroutine c) {
      c.lastFrame = Time.frameCount;
      bool more;
      try { more = c.routine.MoveNext(); }
      catch (Exception e) { Debug.LogException(e); more = false; }
      if (!more || c.done) { c.done = true; coroutines.Remove(c); return; }
      var y = c.routine.Current;
      c.waitFor = y;
      if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
      else if (y is IEnumerator nested) c.waitFor = startCoroutine(c.owner, nested);
    }

    static void stepCoroutines(bool endOfFrame) {
      foreach (var c in coroutines.ToArray()) {
        if (c.done) continue;
        if (!Object.alive(c.owner)) { c.done = true; coroutines.Remove(c); continue; }
        bool ready;
        switch (c.waitFor) {
          case WaitForEndOfFrame _: ready = endOfFrame; break;
          case WaitForSeconds _: ready = !endOfFrame && Time.time >= c.resumeAt; break;
          case Coroutine child: ready = !endOfFrame && child.done; break;
          case CustomYieldInstruction cy: ready = !endOfFrame && !cy.keepWaiting; break;
          case AsyncOperation op: ready = !endOfFrame && op.isDone; break;
          // WaitForFixedUpdate falls into this case, so a coroutine that yields it resumes after
          // the next frame's Update, as yield null does, while Unity resumes it right after the
          // next FixedUpdate step.
          default: ready = !endOfFrame && c.lastFrame != Time.frameCount; break;
        }
        if (ready) advance(c);
      }
    }

    internal static void stopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which) {
      foreach (var c in coroutines.ToArray())
        if (ReferenceEquals(c.owner, owner) && which(c)) { c.done = true; coroutines.Remove(c); }
    }

    internal static void invoke(MonoBehaviour owner, string name, float time) =>
      invokes.Add(new Invocation { owner = owner, name = name, at = Time.time + time });
    static void cancelInvoke(MonoBehaviour owner) => invokes.RemoveAll(i => ReferenceEquals(i.owner, owner));
  }
}
