/*
 * Binding for an Android Context, the base type of Activity.
 */
using UnityEngine;

namespace com.beltelor.TLPLib.Android.Bindings.android.content {
  public class Context : Binding {
    public Context(AndroidJavaObject java) : base(java) { }
  }
}
