using System;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.dispose;
using UnityEngine;

namespace com.beltelor.TLPLib.Components.dispose {
  /// <summary>Disposes what was tracked on its game object when that object is destroyed.</summary>
  public class GameObjectDisposeTracker : MonoBehaviour, IMB_OnDestroy {
    readonly DisposableTracker _tracker = new DisposableTracker();
    public IDisposableTracker tracker => _tracker;

    public void OnDestroy() => _tracker.Dispose();
  }

  /// <summary>Disposes what was tracked on its game object each time that object is disabled.</summary>
  public class GameObjectOnDisableDisposeTracker : MonoBehaviour, IMB_OnDisable {
    readonly DisposableTracker _tracker = new DisposableTracker();
    public IDisposableTracker tracker => _tracker;

    public void OnDisable() => _tracker.Dispose();
  }

  public static class GameObjectDisposeTrackerExts {
    /// <summary>A tracker whose subscriptions end when the game object is destroyed.</summary>
    public static IDisposableTracker asDisposableTracker(this GameObject go) {
      var component = go.GetComponent<GameObjectDisposeTracker>();
      if (!component) component = go.AddComponent<GameObjectDisposeTracker>();
      return component.tracker;
    }

    /// <summary>A tracker whose subscriptions end when the game object is disabled.</summary>
    public static IDisposableTracker asOnDisableDisposableTracker(this GameObject go) {
      var component = go.GetComponent<GameObjectOnDisableDisposeTracker>();
      if (!component) component = go.AddComponent<GameObjectOnDisableDisposeTracker>();
      return component.tracker;
    }
  }
}
