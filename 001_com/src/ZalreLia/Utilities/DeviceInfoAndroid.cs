/*
 * Answers the DeviceInformation questions on Android by calling into Java through Unity's JNI
 * wrappers. It reads Build and Build.VERSION fields, Settings.Secure's android_id, and the
 * installer name from the PackageManager. Each call looks up the current activity or Java class
 * anew and disposes the class handle once the value is read. Values that are not read return the
 * text "null" rather than a null reference.
 */
using UnityEngine;

namespace ZalreLia.Utilities {
  /// <summary>Device information read from Android's Build, Settings and PackageManager.</summary>
  public class DeviceInfoAndroid : DeviceInformation {
    /// <summary>Stores that builds are installed from; anything else counts as pirated.</summary>
    static readonly string[] storeInstallers = { "com.android.vending", "com.amazon.venezia" };

    /// <summary>
    /// Read anew from UnityPlayer.currentActivity on each access, so it follows whichever activity
    /// is current.
    /// </summary>
    static AndroidJavaObject activity {
      get {
        using (var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
          return player.GetStatic<AndroidJavaObject>("currentActivity");
      }
    }

    /// <summary>
    /// Reads one static string field of android.os.Build, such as MODEL or MANUFACTURER.
    /// </summary>
    static string build(string field) {
      using (var klass = new AndroidJavaClass("android.os.Build")) return klass.GetStatic<string>(field);
    }

    static string[] supportedAbis() {
      using (var klass = new AndroidJavaClass("android.os.Build")) return klass.GetStatic<string[]>("SUPPORTED_ABIS");
    }

    /// <summary>
    /// Reads Settings.Secure's android_id through the current activity's content resolver.
    /// </summary>
    public override string GetDeviceUniqueIdentifier() {
      using (var secure = new AndroidJavaClass("android.provider.Settings$Secure")) {
        var resolver = activity.Call<AndroidJavaObject>("getContentResolver");
        return secure.CallStatic<string>("getString", resolver, "android_id");
      }
    }

    public override string GetVendorId() => "null";
    public override string GetDeviceOSVersion() {
      using (var version = new AndroidJavaClass("android.os.Build$VERSION")) return version.GetStatic<string>("RELEASE");
    }
    public override string GetDeviceModel() => build("MODEL");
    /// <summary>Android gives apps no MAC address.</summary>
    public override string GetDeviceMACId() => "null";
    public override string GetDeviceMACIdSHA1() => "null";
    public override string GetDeviceODIN1() => "null";
    public override string GetDeviceManufacturer() => build("MANUFACTURER");
    public override int GetDeviceAPILevel() {
      using (var version = new AndroidJavaClass("android.os.Build$VERSION")) return version.GetStatic<int>("SDK_INT");
    }
    public override string GetBuildVersion() => Application.version;
    /// <summary>The advertising id needs Google Play services, which this class does not reach.</summary>
    public override string GetAdvertiserId() => "null";
    public override string GetBundleIdentifier() => Application.identifier;
    public override string GetApplicationName() => Application.productName;
    public override string GetDeviceCurrentCountry() => deviceCurrentCountry;

    /// <summary>
    /// Gives the first entry of SUPPORTED_ABIS, or an empty string when the list is empty.
    /// </summary>
    public override string GetCPU_ABI1() {
      var abis = supportedAbis();
      return abis.Length > 0 ? abis[0] : string.Empty;
    }

    /// <summary>
    /// Gives the second supported ABI, so a device that lists only one ABI gives an empty string.
    /// </summary>
    public override string GetCPU_ABI2() {
      var abis = supportedAbis();
      return abis.Length > 1 ? abis[1] : string.Empty;
    }

    /// <summary>
    /// A build counts as pirated when its installer is not one of the listed store packages. When
    /// nothing recorded an installer, the name comes back null, IndexOf gives -1, and the result is
    /// true.
    /// </summary>
    public override bool IsBuildPirated() {
      var packageManager = activity.Call<AndroidJavaObject>("getPackageManager");
      var installer = packageManager.Call<string>("getInstallerPackageName", Application.identifier);
      return System.Array.IndexOf(storeInstallers, installer) < 0;
    }

    /// <summary>
    /// The match is exact and case-sensitive, so only a MANUFACTURER of exactly "Amazon" gives
    /// FireOS.
    /// </summary>
    public override Plateform GetPlatform() =>
      build("MANUFACTURER") == "Amazon" ? Plateform.FireOS : Plateform.Android;
  }
}
