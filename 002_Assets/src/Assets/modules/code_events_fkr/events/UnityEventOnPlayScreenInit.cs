/*
 * On Awake, registers a callback with PlayScreen.onPlayScreenInitialized that invokes the code
 * events first and then the UnityEvent.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Utilities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using Assets.Code.Screens;
using Assets.modules.code_events.Events;
using JetBrains.Annotations;
using AdvancedInspector;

namespace Assets.modules.code_events_fkr.events {
  public class UnityEventOnPlayScreenInit : MonoBehaviour, IMB_Awake {
    /// <summary>
    /// FormerlySerializedAs keeps values saved under the old field name onPlayScreenInit.
    /// </summary>
    [SerializeField, FormerlySerializedAs("onPlayScreenInit")] UnityEvent unityEvent;
    [SerializeField, NotNull, CreateDerived]
    CodeEvent[] codeEvent = CodeEvent.empty;

    public void Awake() {
      // When the UnityEvent is null and isSet reports no code events, it only logs a warning and
      // returns before registering, so nothing runs on init.
      if (unityEvent == null && !codeEvent.isSet()) {
        if (Log.d.isWarn()) Log.d.warn(
          $"{nameof(UnityEventOnPlayScreenInit)} no events " + 
          $"are set for gameobject '{name}'!"
        );
        return;
      }
      PlayScreen.onPlayScreenInitialized(_ => {
        codeEvent.invoke();
        unityEvent.Invoke();
      });
    }
  }
}
