/*
 * Wraps the Java instance-id singleton. The static class handle is created when the type loads,
 * and the shared instance wraps the Java object that csjo returns for getInstance. The token
 * property calls getToken again on every read.
 */
using com.beltelor.TLPLib.Android;
using com.beltelor.TLPLib.Android.Bindings;
using UnityEngine;
using Random=System.Random;

namespace com.beltelor.ObroVia.firebase.iid {
  public class FirebaseInstanceId : Binding {
    static readonly AndroidJavaClass klass = new AndroidJavaClass("com.google.firebase.iid.FirebaseInstanceId");
    public static readonly FirebaseInstanceId instance = 
      new FirebaseInstanceId(klass.csjo("getInstance"));

    FirebaseInstanceId(AndroidJavaObject java) : base(java) {}
    
    public string token => java.Call<string>("getToken");
  }
}
