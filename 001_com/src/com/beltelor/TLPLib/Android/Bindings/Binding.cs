using UnityEngine;

namespace com.beltelor.TLPLib.Android.Bindings {
  /// <summary>A C# view of a Java object.</summary>
  public abstract class Binding {
    public readonly AndroidJavaObject java;
    protected Binding(AndroidJavaObject java) { this.java = java; }

    public override string ToString() => $"{GetType().Name}({java})";
  }
}
