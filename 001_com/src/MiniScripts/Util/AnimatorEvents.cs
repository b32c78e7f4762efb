/*
 * Lets animations fire configured code events. An animation event calls invokeEvent with a string
 * id, which selects a serialized block by that id and invokes the block's events.
 */
using System;
using System.Linq;
using Assets.modules.code_events.Events;
using JetBrains.Annotations;
using com.beltelor.TLPLib;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Logger;
using UnityEngine;

namespace MiniScripts.Util {
  /**
   * Allows executing code events from animations.
   **/
  public class AnimatorEvents : MonoBehaviour {
    [SerializeField] EventBlock[] eventBlocks;

    /// <summary>
    /// Takes the id given by the animation event. An unknown id is logged as a warning instead of
    /// throwing.
    /// </summary>
    public void invokeEvent(string id) {
      var block = eventBlocks.find(a => a.id == id);
      if (block.valueOut(out var eventBlock))
        eventBlock.onEvent?.invoke();
      else
        Log.d.warn($"No events were found with ID {id}");
    }

    [Serializable]
    class EventBlock {
      [SerializeField]
      string _id;
      public string id => _id;

      [SerializeField, AdvancedInspector.CreateDerived, NotNull]
      CodeEvent[] _onEvent = CodeEvent.empty;
      public CodeEvent[] onEvent => _onEvent;
    } // EventBlock class end
  }
} // namespace MiniScripts.Util
