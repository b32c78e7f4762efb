using System;

namespace GenerationAttributes {
  // Marks for the code generator: a class that carries them has the named members (constructor,
  // ToString, Equals, GetHashCode) written into it. They hold the options and do nothing at run time.

  public enum GenerateConstructor { None, Public, Private, Protected }

  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
  public class RecordAttribute : Attribute {
    public readonly GenerateConstructor generateConstructor;
    public bool GenerateToString { get; set; } = true;

    public RecordAttribute(GenerateConstructor generateConstructor = GenerateConstructor.Public) {
      this.generateConstructor = generateConstructor;
    }
  }

  public static class Record {
    /// <summary>Field that the generated constructor takes as a parameter.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class Ctor : Attribute { }
  }

  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
  public class RecordToStringAttribute : Attribute {
    public readonly bool generate;
    public bool IncludeBaseType { get; set; } = true;
    public RecordToStringAttribute(bool generate) { this.generate = generate; }
  }

  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
  public class RecordEqualsAttribute : Attribute {
    public readonly bool generate;
    public RecordEqualsAttribute(bool generate) { this.generate = generate; }
  }

  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
  public class RecordHashCodeAttribute : Attribute {
    public readonly bool generate;
    public RecordHashCodeAttribute(bool generate) { this.generate = generate; }
  }

  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
  public class GenConstructorAttribute : Attribute { }

  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
  public class GenToStringAttribute : Attribute { }

  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
  public class GenEqualsAttribute : Attribute { }

  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
  public class GenGetHashCodeAttribute : Attribute { }

  /// <summary>Type whose generated Equals and GetHashCode compare every field.</summary>
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
  public class EqualityAttribute : Attribute { }
}
