using System;
using System.Linq;
using com.beltelor.TLPLib.Android;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using JetBrains.Annotations;
using UnityEngine;

namespace com.beltelor.ObroVia.Android {
  /// <summary>
  /// Which Android runtime ("dangerous") permissions the game asks for at start, kept as a resource
  /// at Resources/AndroidPermissionAskerSettings.
  /// </summary>
  public class AndroidPermissionAskerSettings : ScriptableObject {
    public const string RESOURCE_PATH = "AndroidPermissionAskerSettings";

#pragma warning disable 649
    [SerializeField, NotNull] string[] _permissions = new string[0];
#pragma warning restore 649

    /// <summary>Full permission names, such as "android.permission.ACCESS_FINE_LOCATION".</summary>
    public string[] permissions => _permissions;

    public static Try<AndroidPermissionAskerSettings> loadFromResource() {
      var settings = Resources.Load<AndroidPermissionAskerSettings>(RESOURCE_PATH);
      return settings
        ? new Try<AndroidPermissionAskerSettings>(settings)
        : new Try<AndroidPermissionAskerSettings>(
          new Exception($"No {nameof(AndroidPermissionAskerSettings)} at Resources/{RESOURCE_PATH}")
        );
    }
  }

  /// <summary>Asks the player for the permissions the game has not been granted yet.</summary>
  public class AndroidPermissionAsker {
    const int PERMISSION_GRANTED = 0;
    const int REQUEST_CODE = 4201;

    public static readonly AndroidPermissionAsker instance = new AndroidPermissionAsker();

    AndroidPermissionAsker() { }

    /// <summary>
    /// Requests every permission in settings that the package is missing. The future completes
    /// once the request went out; Android gives the answers to the activity, not to this call.
    /// </summary>
    public Future<Unit> askForDangerousPermissions(string bundleIdentifier, AndroidPermissionAskerSettings settings) {
      var activity = AndroidActivity.current.java;
      var missing = settings.permissions
        .Where(p => activity.Call<int>("checkSelfPermission", p) != PERMISSION_GRANTED)
        .ToArray();
      if (Log.d.isDebug())
        Log.d.debug($"{bundleIdentifier} is missing permissions: [{string.Join(", ", missing)}]");
      if (missing.Length != 0) activity.Call("requestPermissions", missing, REQUEST_CODE);
      return Future.successful(F.unit);
    }
  }
}
