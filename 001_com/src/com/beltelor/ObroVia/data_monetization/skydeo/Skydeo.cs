/*
 * Offers a service with two implementations. The public entry uses a no-op one. An Android one
 * calls static methods of a Java SDK class on the UI thread. A Java enum wrapper exposes three
 * logging levels, each looked up by name. A configuration class holds the campaign code and secret
 * passed to init.
 */
using System;
using com.beltelor.TLPLib.Android;
using com.beltelor.TLPLib.Android.Bindings.java.lang;
using com.beltelor.TLPLib.Logger;
using UnityEngine;

namespace com.beltelor.ObroVia.data_monetization.skydeo {
  public static class Skydeo {
    public static readonly ISkydeo instance = new SkydeoNoOp();
  }

  class SkydeoNoOp : ISkydeo {
    public void init(string campaignCode, string campaignSecret) {
      if (Log.d.isDebug()) Log.d.debug($"{nameof(SkydeoNoOp)}#{nameof(init)}");
    }
  }

  public sealed class LoggingLevel : com.beltelor.TLPLib.Android.Bindings.java.lang.Enum {
#pragma warning disable 414
    /// <summary>
    /// The builder is bound to the nested Java enum type and maps each constant to a wrapper
    /// through the private constructor. Static fields initialize in textual order, so it must be
    /// declared before FULL, ERRORS and NONE, which are filled from it.
    /// </summary>
    static readonly EnumBuilder<LoggingLevel> builder = EnumBuilder.a(
      "com.skydeo.skydeosdk.Skydeo$LOGGING_LEVEL", 
      jo => new LoggingLevel(jo)
    );
#pragma warning restore 414

    public static readonly LoggingLevel FULL = builder.a("FULL");
    public static readonly LoggingLevel ERRORS = builder.a("ERRORS");
    public static readonly LoggingLevel NONE = builder.a("NONE");

    LoggingLevel(AndroidJavaObject java) : base(java) {}
  }

  class SkydeoAndroid : ISkydeo {
    static void withClass(Act<AndroidJavaClass> action) {
      AndroidActivity.runOnUI(() => {
        using (var klass = new AndroidJavaClass("com.skydeo.skydeosdk.Skydeo")) {
          action(klass);
        }
      });
    }

    public void init(string campaignCode, string campaignSecret) {
      if (Log.d.isDebug())
        Log.d.debug($"Activating {nameof(ISkydeo)} with {nameof(campaignCode)}={campaignCode}");
      withClass(klass => {
        // Three true flags follow the activity, code and secret in the Java Initialize call.
        klass.CallStatic("Initialize", AndroidActivity.current.java, campaignCode, campaignSecret, true, true, true);

        if (Log.d.isDebug()) Log.d.debug($"{nameof(ISkydeo)} activated.");
      });
    }

    public void setLoggingLevel(LoggingLevel loggingLevel) {
      // this method is not supported on some platforms.
      if (Application.platform != RuntimePlatform.Android) return;
      withClass(klass => {
        // Passes the wrapped Java enum object, not its name.
        klass.CallStatic("setLoggingLevel", loggingLevel.java);
      });
    }
  }

  public class SkydeoBakedData {
    public readonly string campaignCode;
    public readonly string campaignSecret;

    public SkydeoBakedData(string campaignCode, string campaignSecret) {
      this.campaignCode = campaignCode;
      this.campaignSecret = campaignSecret;
    }

    public override string ToString() {
      return $"{nameof(SkydeoBakedData)}[" +
        $"{nameof(campaignCode)}: {campaignCode}, " +
        $"{nameof(campaignSecret)}: {campaignSecret}" +
      "]";
    }
  }
}
