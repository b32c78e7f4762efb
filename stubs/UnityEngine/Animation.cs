// Stand-in for the Unity engine: animation (Animator). Nothing is animated: an animator holds the
// parameter values set on it; a trigger stays set.
using System.Collections.Generic;

namespace UnityEngine {
  public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

  public sealed class Animator : Behaviour {
    readonly Dictionary<string, object> values = new Dictionary<string, object>();

    public void SetFloat(string name, float value) { values[name] = value; }
    public void SetInteger(string name, int value) { values[name] = value; }
    public void SetBool(string name, bool value) { values[name] = value; }
    public void SetTrigger(string name) { values[name] = true; }
  }
}
