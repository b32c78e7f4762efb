// Stand-in for Advanced Inspector (an editor inspector extension): the attributes the callers
// mark their classes and members with, holding the values given. Nothing reads them at runtime.
using System;

namespace AdvancedInspector {
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = true)]
  public class AdvancedInspectorAttribute : Attribute {
    public bool InspectDefaultItems { get; set; }
    public bool ShowScript { get; set; } = true;

    public AdvancedInspectorAttribute() { }
    public AdvancedInspectorAttribute(bool inspectDefaultItems) { InspectDefaultItems = inspectDefaultItems; }
  }

  [AttributeUsage(AttributeTargets.All)]
  public class InspectAttribute : Attribute {
    public string MethodName { get; }
    public int Priority { get; set; }

    public InspectAttribute() { }
    public InspectAttribute(string methodName) { MethodName = methodName; }
  }

  public enum HelpType { None, Info, Information, Warning, Error, Tooltip, PreInfo, Label }
  public enum HelpPosition { Above, After, Before, Top }

  [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
  public class HelpAttribute : Attribute {
    public HelpType Type { get; }
    public HelpPosition Position { get; set; }
    public string content { get; set; }
    // Names the member that gives a HelpItem, when only a string is given.
    public string MethodName { get; }

    public HelpAttribute(string methodName) { MethodName = methodName; }
    public HelpAttribute(HelpType type) { Type = type; }
    public HelpAttribute(HelpType type, string content) { Type = type; this.content = content; }
    public HelpAttribute(HelpType type, HelpPosition position, string content) {
      Type = type; Position = position; this.content = content;
    }
  }

  public class HelpItem {
    public HelpType Type { get; }
    public string Message { get; }

    public HelpItem(HelpType type, string message) { Type = type; Message = message; }
  }

  [AttributeUsage(AttributeTargets.All)]
  public class GroupAttribute : Attribute {
    public string Name { get; }
    public bool Expandable { get; set; } = true;

    public GroupAttribute(string name) { Name = name; }
  }

  [AttributeUsage(AttributeTargets.All)]
  public class TabAttribute : Attribute {
    public Enum Tab { get; }

    public TabAttribute(object tab) { Tab = (Enum) tab; }
  }

  [AttributeUsage(AttributeTargets.All)]
  public class ExpandableAttribute : Attribute {
    public bool Expanded { get; } = true;
    public bool AlwaysExpanded { get; set; }

    public ExpandableAttribute() { }
    public ExpandableAttribute(bool expanded) { Expanded = expanded; }
  }

  [AttributeUsage(AttributeTargets.All)]
  public class CollectionAttribute : Attribute {
    public bool AlwaysExpanded { get; set; }
  }

  [AttributeUsage(AttributeTargets.All)]
  public class DescriptorAttribute : Attribute {
    public string Name { get; set; }
  }

  [AttributeUsage(AttributeTargets.All)]
  public class RangeValueAttribute : Attribute {
    public float Min { get; }
    public float Max { get; }

    public RangeValueAttribute(float min, float max) { Min = min; Max = max; }
  }

  public enum TextFieldType { Tag }

  [AttributeUsage(AttributeTargets.All)]
  public class TextFieldAttribute : Attribute {
    public TextFieldType Type { get; }

    public TextFieldAttribute(TextFieldType type) { Type = type; }
  }

  // Shows an enum field as flags when masked.
  [AttributeUsage(AttributeTargets.All)]
  public class EnumAttribute : Attribute {
    public bool Masked { get; }

    public EnumAttribute(bool masked) { Masked = masked; }
  }

  [AttributeUsage(AttributeTargets.All)]
  public class ReadOnlyAttribute : Attribute { }

  [AttributeUsage(AttributeTargets.All)]
  public class CreateDerivedAttribute : Attribute { }

  [AttributeUsage(AttributeTargets.All)]
  public class DontAllowSceneObjectAttribute : Attribute { }

  // Gives the inspector's header and footer to the class that draws them.
  public interface IInspectorRunning {
  }
}
