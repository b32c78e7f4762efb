/*
 * Supplies device information in the Unity editor. The unique id comes from Util, the country
 * comes from the inherited field, and most other values are the literal text "null" or an empty
 * string. Initialize creates one shared instance and registers it with DeviceInfoManager only on
 * the first call.
 */
using ZalreLia.Utilities;

namespace ZalreLia.Utilities
{
public class DeviceInfoUnityEditor : DeviceInformation
{
	private static DeviceInfoUnityEditor _instance;
	public static DeviceInfoUnityEditor Initialize()
	{
		// Later calls return the same instance without registering again.
		if (_instance == null)
		{
			_instance = new DeviceInfoUnityEditor();
			DeviceInfoManager.Initialize(_instance);
		}

		return _instance;
	}
	#region OverriddenMethods
	
	public override string GetDeviceUniqueIdentifier()
	{
		return Util.GetUnityDeviceID();
	}

	public override string GetVendorId()
	{
		// This is the four-letter text "null", not a null reference.
		return "null";
	}

	public override string GetDeviceOSVersion()
	{
		return "null";
	}

	public override string GetDeviceModel()
	{
		return "null";
	}

	public override string GetDeviceMACId()
	{
		return "null";
	}

	public override string GetDeviceMACIdSHA1()
	{
		return "null";
	}

	public override string GetDeviceODIN1()
	{
		return "null";
	}

	public override string GetDeviceManufacturer()
	{
		return "Unity Editor";
	}

	public override int GetDeviceAPILevel()
	{
		return 8;
	}

	public override string GetBuildVersion()
	{
		return "null";
	}

	public override string GetAdvertiserId()
	{
		return "null";
	}

	public override string GetBundleIdentifier()
	{
		return "null";
	}

	public override string GetApplicationName()
	{
		return "null";
	}

	public override string GetDeviceCurrentCountry()
	{
		return deviceCurrentCountry;
	}

	public override string GetCPU_ABI1() {
		// Unlike the "null" fields, both ABI values are empty strings.
		return string.Empty;
	}

	public override string GetCPU_ABI2() {
		return string.Empty;
	}

	public override bool IsBuildPirated() {
		return false;
	}
	/// <summary>
	/// Reports Android, so code that switches on this value takes its Android branch in the editor.
	/// </summary>
	public override Plateform GetPlatform()
	{
		return Plateform.Android;
	}

	#endregion
}
}
