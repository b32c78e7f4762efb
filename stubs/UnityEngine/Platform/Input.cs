// Stand-in for the Unity engine: Input. No keyboard or sensors are attached; the mouse is the
// host's: EngineHost-driving code presses it at a screen point (press), down in the next frame and
// up in the one after, or holds it there, moves it and lets it go (up in the next frame).
namespace UnityEngine {
  public static class Input {
    static int downFrame = -1, upFrame = -1;
    public static Vector3 mousePosition { get; private set; } = Vector3.zero;
    public static Vector3 acceleration => Vector3.zero;
    public static bool GetKey(KeyCode key) => key == KeyCode.Mouse0 && GetMouseButton(0);
    public static bool GetKeyDown(KeyCode key) => key == KeyCode.Mouse0 && GetMouseButtonDown(0);
    public static bool GetKeyUp(KeyCode key) => key == KeyCode.Mouse0 && GetMouseButtonUp(0);
    public static bool GetMouseButton(int button) => button == 0 && Time.frameCount >= downFrame && Time.frameCount < upFrame;
    public static bool GetMouseButtonDown(int button) => button == 0 && Time.frameCount == downFrame;
    public static bool GetMouseButtonUp(int button) => button == 0 && Time.frameCount == upFrame;
    public static LocationService location { get; } = new LocationService();

    /// <summary>
    /// Not a Unity name: the host's mouse button 0 goes down at the point in the next frame, and up
    /// in the one after, unless it is held (till release).
    /// </summary>
    public static void press(Vector3 at, bool hold = false) {
      mousePosition = at;
      downFrame = Time.frameCount + 1;
      upFrame = hold ? int.MaxValue : downFrame + 1;
    }

    /// <summary>Not a Unity name: the host's mouse moves to the point.</summary>
    public static void move(Vector3 to) { mousePosition = to; }

    /// <summary>Not a Unity name: the held button goes up in the next frame.</summary>
    public static void release() { upFrame = Time.frameCount + 1; }
  }

  public sealed class LocationService {
    public bool isEnabledByUser => false;
  }

  public enum KeyCode {
    None = 0, Escape = 27, K = 107, P = 112, U = 117, Keypad0 = 256, UpArrow = 273, DownArrow = 274, Mouse0 = 323
  }
}
