/*
 * Lists the device's Google accounts as bindings and reads each account's name from its Java text
 * form.
 */
using System.Collections.Immutable;
using UnityEngine;

namespace com.beltelor.TLPLib.Android.Bindings.android.accounts {
  public class Account : Binding {
    public Account(AndroidJavaObject java) : base(java) { }
    /// <summary>Read from toString(), which Android writes as "Account {name=..., type=...}".</summary>
    public string name {
      // For "Account {name=player1, type=com.google}", start lands after "name=" and end at ",
      // type=", giving "player1". With no "name=", the whole text comes back; with no ", type=",
      // the rest is taken and trailing braces are trimmed.
      get {
        var s = java.Call<string>("toString");
        var start = s.IndexOf("name=", System.StringComparison.Ordinal);
        if (start < 0) return s;
        start += "name=".Length;
        var end = s.IndexOf(", type=", start, System.StringComparison.Ordinal);
        return end < 0 ? s.Substring(start).TrimEnd('}') : s.Substring(start, end - start);
      }
    }
  }

  public static class AccountManager {
    /// <summary>The device's Google accounts; none when not on Android.</summary>
    public static ImmutableArray<Account> getGoogleAccounts() {
      if (Application.platform != RuntimePlatform.Android) return ImmutableArray<Account>.Empty;
      using (var klass = new AndroidJavaClass("android.accounts.AccountManager")) {
        var manager = klass.csjo("get", AndroidActivity.current.java);
        var accounts = manager.Call<AndroidJavaObject[]>("getAccountsByType", "com.google");
        // The builder's capacity equals the Java array's length and every element is added, which
        // MoveToImmutable needs in order to succeed.
        var b = ImmutableArray.CreateBuilder<Account>(accounts.Length);
        foreach (var a in accounts) b.Add(new Account(a));
        return b.MoveToImmutable();
      }
    }
  }
}
