using UnityEngine;

namespace com.beltelor.TLPLib.Android.Bindings.java.lang {
  /// <summary>java.lang.Integer: an int boxed as a Java object, for Java parameters that may be null.</summary>
  public class Integer : Binding {
    public Integer(int value) : base(new AndroidJavaObject("java.lang.Integer", value)) { }
  }
}
