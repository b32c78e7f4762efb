using System;
using UnityEngine;

namespace com.beltelor.TLPLib.Android.Bindings.java.lang {
  /// <summary>A Java enum value.</summary>
  public abstract class Enum : Binding {
    protected Enum(AndroidJavaObject java) : base(java) { }
  }

  /// <summary>Looks up the values of one Java enum class, made into C# values on first use.</summary>
  public class EnumBuilder<A> {
    readonly string className;
    readonly Func<AndroidJavaObject, A> create;

    public EnumBuilder(string className, Func<AndroidJavaObject, A> create) {
      this.className = className;
      this.create = create;
    }

    /// <summary>The value of that name; the lookup happens on Android only.</summary>
    public A a(string name) {
      if (Application.platform != RuntimePlatform.Android) return default(A);
      using (var klass = new AndroidJavaClass(className))
        return create(klass.GetStatic<AndroidJavaObject>(name));
    }
  }

  public static class EnumBuilder {
    public static EnumBuilder<A> a<A>(string className, Func<AndroidJavaObject, A> create) =>
      new EnumBuilder<A>(className, create);
  }
}
