using UnityEngine;

namespace Assets.modules.code_events.Events {
  public static class CodeEventExts {
    /// <summary>Runs every event, in array order.</summary>
    public static void invoke(this CodeEvent[] events) {
      foreach (var e in events) e.onEvent();
    }

    /// <summary>Runs every event on go, in array order.</summary>
    public static void invoke(this CodeEventGameObject[] events, GameObject go) {
      foreach (var e in events) e.onEvent(go);
    }

    /// <summary>True when there is at least one event to run.</summary>
    public static bool isSet(this CodeEvent[] events) => events != null && events.Length != 0;
  }
}
