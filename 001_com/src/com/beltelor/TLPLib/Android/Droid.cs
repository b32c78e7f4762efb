using UnityEngine;

namespace com.beltelor.TLPLib.Android {
  /// <summary>Short forms for calls that return Java objects.</summary>
  public static class Droid {
    /// <summary>Calls a static method that returns an object.</summary>
    public static AndroidJavaObject csjo(this AndroidJavaClass klass, string method, params object[] args) =>
      klass.CallStatic<AndroidJavaObject>(method, args);

    /// <summary>Calls an instance method that returns an object.</summary>
    public static AndroidJavaObject cjo(this AndroidJavaObject java, string method, params object[] args) =>
      java.Call<AndroidJavaObject>(method, args);
  }
}
