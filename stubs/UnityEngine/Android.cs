// Stand-in for the Unity engine: the Android JNI bridge (AndroidJavaObject, AndroidJavaClass,
// AndroidJavaProxy). The stand-in is a desktop player with no Java VM, so reaching any of them,
// constructors included, throws.
using System;

namespace UnityEngine {
  static class AndroidJni {
    public static NotSupportedException unavailable() =>
      new NotSupportedException("Android JNI is not available in the engine stand-in");
  }

  public class AndroidJavaObject : IDisposable {
    public AndroidJavaObject(string className, params object[] args) { throw AndroidJni.unavailable(); }
    protected AndroidJavaObject() { throw AndroidJni.unavailable(); }

    public void Call(string methodName, params object[] args) { throw AndroidJni.unavailable(); }
    public ReturnType Call<ReturnType>(string methodName, params object[] args) { throw AndroidJni.unavailable(); }
    public void CallStatic(string methodName, params object[] args) { throw AndroidJni.unavailable(); }
    public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { throw AndroidJni.unavailable(); }
    public FieldType GetStatic<FieldType>(string fieldName) { throw AndroidJni.unavailable(); }

    public void Dispose() { }
  }

  public class AndroidJavaClass : AndroidJavaObject {
    public AndroidJavaClass(string className) { }
  }

  public class AndroidJavaProxy {
    public AndroidJavaProxy(string javaInterface) { throw AndroidJni.unavailable(); }
    public AndroidJavaProxy(AndroidJavaClass javaInterface) { throw AndroidJni.unavailable(); }
  }
}
