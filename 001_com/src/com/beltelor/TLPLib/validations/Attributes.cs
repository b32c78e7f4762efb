using System;

namespace com.beltelor.TLPLib.validations {
  // Marks on serialized fields that the object validator checks in the editor.

  /// <summary>The collection or string in this field must not be empty.</summary>
  [AttributeUsage(AttributeTargets.Field)]
  public class NonEmptyAttribute : Attribute { }

  /// <summary>
  /// The byte array in this field holds a GUID that no other object carries; the validator fills
  /// it in when it is empty.
  /// </summary>
  [AttributeUsage(AttributeTargets.Field)]
  public class UniqueGuidAttribute : Attribute { }

  /// <summary>No two objects may hold the same value in fields of this category.</summary>
  [AttributeUsage(AttributeTargets.Field)]
  public class UniqueValueAttribute : Attribute {
    public readonly string category;
    public UniqueValueAttribute(string category) { this.category = category; }
  }
}
