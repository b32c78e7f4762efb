using System.Collections.Generic;
using ZalreLia.Utilities;


namespace ZalreLia.Utilities
{
/// <summary>
/// Register class to handle cloud pref for its own data
/// </summary>
public class ZalreLiaCloudPref : PluginsCloudPref
{
    /// <summary>
    /// Each call replaces any existing instance.
    /// </summary>
    internal static void Initialize()
    {
        instance = new ZalreLiaCloudPref();
    }
    
    /// <summary>
    /// Cloud data passed in is ignored.
    /// </summary>
    protected override void SyncDataWithCloudPref(Dictionary<string, object> cloudDataDict)
    {
        //NO SYNC
    }
}
}
