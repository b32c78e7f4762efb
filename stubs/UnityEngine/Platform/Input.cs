// Stand-in for the Unity engine: Input. No keyboard, mouse or sensors are attached: nothing is pressed.
namespace UnityEngine {
  public static class Input {
    public static Vector3 mousePosition => Vector3.zero;
    public static Vector3 acceleration => Vector3.zero;
    public static bool GetKey(KeyCode key) => false;
    public static bool GetKeyDown(KeyCode key) => false;
    public static bool GetKeyUp(KeyCode key) => false;
    public static bool GetMouseButtonDown(int button) => false;
    public static LocationService location { get; } = new LocationService();
  }

  public sealed class LocationService {
    public bool isEnabledByUser => false;
  }

  public enum KeyCode {
    None = 0, Escape = 27, K = 107, P = 112, U = 117, Keypad0 = 256, UpArrow = 273, DownArrow = 274, Mouse0 = 323
  }
}
