using System;
using UnityEngine;

namespace ZalreLia.Utilities {
  /// <summary>The platform the game runs on, as the plugins tell them apart.</summary>
  public enum Plateform { Android, IOS, FireOS }

  /// <summary>What the plugins know about the device; each platform fills it its own way.</summary>
  public abstract class DeviceInformation {
    /// <summary>The country the device is in, as an ISO code; null until something sets it.</summary>
    protected string deviceCurrentCountry;

    public abstract string GetDeviceUniqueIdentifier();
    public abstract string GetVendorId();
    public abstract string GetDeviceOSVersion();
    public abstract string GetDeviceModel();
    public abstract string GetDeviceMACId();
    public abstract string GetDeviceMACIdSHA1();
    public abstract string GetDeviceODIN1();
    public abstract string GetDeviceManufacturer();
    public abstract int GetDeviceAPILevel();
    public abstract string GetBuildVersion();
    public abstract string GetAdvertiserId();
    public abstract string GetBundleIdentifier();
    public abstract string GetApplicationName();
    public abstract string GetDeviceCurrentCountry();
    public abstract string GetCPU_ABI1();
    public abstract string GetCPU_ABI2();
    /// <summary>True when the installed build did not come from a store.</summary>
    public abstract bool IsBuildPirated();
    public abstract Plateform GetPlatform();
  }

  /// <summary>Holds the device information of the running platform.</summary>
  public static class DeviceInfoManager {
    static DeviceInformation info;

    public static void Initialize(DeviceInformation deviceInformation) => info = deviceInformation;

    public static Plateform GetPlatform() {
      if (info == null) throw new InvalidOperationException($"{nameof(DeviceInfoManager)} is not initialized");
      return info.GetPlatform();
    }
  }

  public static class Util {
    /// <summary>The id Unity gives this device.</summary>
    public static string GetUnityDeviceID() => SystemInfo.deviceUniqueIdentifier;
  }

  /// <summary>The plugins' log, written only in debug builds.</summary>
  public static class ZalreLiaLogs {
    public static bool isZalreLiaDebugOn => Debug.isDebugBuild;

    public static void Log(string message) {
      if (isZalreLiaDebugOn) Debug.Log("[ZalreLia] " + message);
    }
  }
}
