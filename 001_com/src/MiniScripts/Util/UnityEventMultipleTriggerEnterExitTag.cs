/*
 * Fires onEnter when the first collider with the configured tag enters this 2D trigger, and onExit
 * when the last one leaves. The trigger callbacks adjust a reactive count of overlapping tagged
 * colliders. Start subscribes to changes of that count, tied to the game object's lifetime.
 */
using Assets.modules.code_events.Events;
using AdvancedInspector;
using com.beltelor.TLPLib.Components.dispose;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace MiniScripts.Util {
  public class UnityEventMultipleTriggerEnterExitTag :
    MonoBehaviour, IMB_Start, IMB_OnTriggerEnter2D, IMB_OnTriggerExit2D {
    [TextField(TextFieldType.Tag), SerializeField]
    string tag;

    [SerializeField, CreateDerived]
    CodeEvent[] onEnter = CodeEvent.empty;
    [SerializeField, CreateDerived]
    CodeEvent[] onExit = CodeEvent.empty;

    /// <summary>
    /// Example: two tagged colliders enter (0→1 fires onEnter, 1→2 fires nothing), then both leave
    /// (2→1 nothing, 1→0 fires onExit).
    /// </summary>
    readonly IRxRef<int> counter = new RxRef<int>(0);

    public void Start() =>
      counter
       .changes()
       .subscribe(gameObject.asDisposableTracker(), c => {
         // Here c._1 is the previous count and c._2 is the new one.
         if (c._1 == 0 && c._2 == 1)
           onEnter?.invoke();

         if (c._1 == 1 && c._2 == 0)
           onExit?.invoke();
       });

    /// <summary>
    /// Colliders without the tag are ignored.
    /// </summary>
    void addCounterValueBasedOnTag(int value, Component collision) {
      if (collision.CompareTag(tag)) {
        counter.value += value;
      }
    }

    public void OnTriggerEnter2D(Collider2D collision) {
      addCounterValueBasedOnTag(1, collision);
    }

    public void OnTriggerExit2D(Collider2D collision) {
      addCounterValueBasedOnTag(-1, collision);
    }
  }
}
