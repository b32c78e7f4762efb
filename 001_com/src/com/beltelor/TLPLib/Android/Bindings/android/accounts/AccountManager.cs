using System.Collections.Immutable;
using UnityEngine;

namespace com.beltelor.TLPLib.Android.Bindings.android.accounts {
  public class Account : Binding {
    public Account(AndroidJavaObject java) : base(java) { }
    public string name => java.Get<string>("name");
  }

  public static class AccountManager {
    /// <summary>The device's Google accounts; none when not on Android.</summary>
    public static ImmutableArray<Account> getGoogleAccounts() {
      if (Application.platform != RuntimePlatform.Android) return ImmutableArray<Account>.Empty;
      using (var klass = new AndroidJavaClass("android.accounts.AccountManager")) {
        var manager = klass.csjo("get", AndroidActivity.current.java);
        var accounts = manager.Call<AndroidJavaObject[]>("getAccountsByType", "com.google");
        var b = ImmutableArray.CreateBuilder<Account>(accounts.Length);
        foreach (var a in accounts) b.Add(new Account(a));
        return b.MoveToImmutable();
      }
    }
  }
}
