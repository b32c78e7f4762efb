// Stand-in for the Unity engine: animation (Animator). Nothing is animated and no controller is
// loaded: an animator holds the parameter values set on it (its parameters are the ones set so
// far); a trigger stays set.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

  public sealed class Animator : Behaviour {
    /// <summary>A list, so that Instantiate gives the copy its own values.</summary>
    readonly List<(string name, AnimatorControllerParameterType type, object value)> values =
      new List<(string, AnimatorControllerParameterType, object)>();

    void set(string name, AnimatorControllerParameterType type, object value) {
      values.RemoveAll(v => v.name == name);
      values.Add((name, type, value));
    }

    object get(string name) => values.Find(v => v.name == name).value;

    public void SetFloat(string name, float value) { set(name, AnimatorControllerParameterType.Float, value); }
    public void SetInteger(string name, int value) { set(name, AnimatorControllerParameterType.Int, value); }
    public void SetBool(string name, bool value) { set(name, AnimatorControllerParameterType.Bool, value); }
    public void SetTrigger(string name) { set(name, AnimatorControllerParameterType.Trigger, true); }

    public float GetFloat(string name) => get(name) is float f ? f : 0;
    public int GetInteger(string name) => get(name) is int i ? i : 0;
  }
}
