// Stand-in for the Unity engine: the attributes of UnityEngine (inspector and player hints; the
// engine stand-in reads only RequireComponent and SerializeField).
using System;

namespace UnityEngine {
  [AttributeUsage(AttributeTargets.Field)]
  public sealed class SerializeField : Attribute { }

  [AttributeUsage(AttributeTargets.Field)]
  public sealed class HideInInspector : Attribute { }

  public abstract class PropertyAttribute : Attribute { }

  [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
  public class HeaderAttribute : PropertyAttribute {
    /// <summary>
    /// The text is dropped here, while Unity's HeaderAttribute keeps it in a public header field;
    /// TooltipAttribute and RangeAttribute below likewise drop what Unity keeps (tooltip, and min
    /// and max).
    /// </summary>
    public HeaderAttribute(string header) { }
  }

  [AttributeUsage(AttributeTargets.Field)]
  public class TooltipAttribute : PropertyAttribute {
    public TooltipAttribute(string tooltip) { }
  }

  [AttributeUsage(AttributeTargets.Field)]
  public sealed class RangeAttribute : PropertyAttribute {
    public RangeAttribute(float min, float max) { }
  }

  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
  public sealed class RequireComponent : Attribute {
    internal readonly Type type;
    public RequireComponent(Type requiredComponent) { type = requiredComponent; }
  }

  [AttributeUsage(AttributeTargets.Class)]
  public sealed class CreateAssetMenuAttribute : Attribute {
    public string menuName { get; set; }
    public string fileName { get; set; }
  }

  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ExecuteInEditMode : Attribute { }

  [AttributeUsage(AttributeTargets.Class)]
  public sealed class DisallowMultipleComponent : Attribute { }

  [AttributeUsage(AttributeTargets.Class)]
  public sealed class AddComponentMenu : Attribute {
    public AddComponentMenu(string menuName) { }
  }

  [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
  public sealed class ContextMenu : Attribute {
    public ContextMenu(string itemName) { }
  }

  [AttributeUsage(AttributeTargets.Class)]
  public sealed class SelectionBaseAttribute : Attribute { }
}

namespace UnityEngine.Serialization {
  [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
  public class FormerlySerializedAsAttribute : Attribute {
    public FormerlySerializedAsAttribute(string oldName) { }
  }
}

namespace UnityEngine.Scripting {
  [AttributeUsage(AttributeTargets.All, Inherited = false)]
  public class PreserveAttribute : Attribute { }
}
