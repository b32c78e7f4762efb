/*
 * Reads Android's public Downloads folder and the device's SDK level through Java class calls.
 */
using com.beltelor.TLPLib.Android.Bindings.java.io;
using UnityEngine;

namespace com.beltelor.TLPLib.Android.Bindings.android.os {
  public static class Environment {
    static AndroidJavaClass _klass;
    static AndroidJavaClass klass => _klass ?? (_klass = new AndroidJavaClass("android.os.Environment"));

    /// <summary>
    /// The DIRECTORY_DOWNLOADS name is read from the Java class itself and passed back to get the
    /// folder.
    /// </summary>
    public static File getExternalStoragePublicDirectoryDownloads() =>
      new File(klass.csjo("getExternalStoragePublicDirectory", klass.GetStatic<string>("DIRECTORY_DOWNLOADS")));
  }

  public static class Build {
    public static class Version {
      public const int MARSHMALLOW = 23;

      public static int sdkInt {
        get {
          using (var klass = new AndroidJavaClass("android.os.Build$VERSION"))
            return klass.GetStatic<int>("SDK_INT");
        }
      }

      /// <summary>
      /// SDK 22 gives false, and 23 and above give true; each read asks Java anew.
      /// </summary>
      public static bool marshmallowOrHigher => sdkInt >= MARSHMALLOW;
    }
  }
}
