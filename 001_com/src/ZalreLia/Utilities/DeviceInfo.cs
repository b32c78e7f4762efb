/*
 * Exposes DeviceInfoAndroid's behavior unchanged under the DeviceInfo name.
 */
using ZalreLia.Utilities;

namespace ZalreLia.Utilities
{
public class DeviceInfo : DeviceInfoAndroid
{
}
}
