/*
 * Holds the base types for code events. When the component is reset, each serializable field whose
 * type can be a Unity component is filled with a matching component from the same GameObject.
 * CodeEvent takes no argument, while CodeEventGameObject receives a GameObject.
 */
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.Events {
  public abstract class CodeEventBase : AdvancedInspector.ComponentMonoBehaviour {
    protected override  void Reset() {
      base.Reset();
      setDefaultValuesForReferences();
    }

    void setDefaultValuesForReferences() {
      foreach (var field in GetType().getAllFields()) {
        if (field.isSerializable()) {
          var fieldType = field.FieldType;
          if (fieldType.canBeUnityComponent()) {
            var c = GetComponent(fieldType);
            // Unity's bool conversion is false when no component is found, so the field then keeps
            // its value.
            if (c) field.SetValue(this, c);
          }
        }
      }
    }
  }

  public abstract class CodeEvent : CodeEventBase {
    [HideInInspector] public static readonly CodeEvent[] empty = new CodeEvent[0];
    public abstract void onEvent();
  }

  public abstract class CodeEventGameObject : CodeEventBase {
    [HideInInspector] public static CodeEventGameObject[] empty = new CodeEventGameObject[0];
    public abstract void onEvent(GameObject go);
  }
}
