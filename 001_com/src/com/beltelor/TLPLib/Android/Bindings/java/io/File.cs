/*
 * Binding for a Java file whose path can be read.
 */
using UnityEngine;

namespace com.beltelor.TLPLib.Android.Bindings.java.io {
  public class File : Binding {
    public File(AndroidJavaObject java) : base(java) { }
    public string getPath() => java.Call<string>("getPath");
  }
}
