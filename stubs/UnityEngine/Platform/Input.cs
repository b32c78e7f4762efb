// Stand-in for the Unity engine: Input. No keyboard, mouse or sensors are attached: nothing is pressed.
namespace UnityEngine {
  public static class Input {
    public static Vector3 mousePosition => Vector3.zero;
    public static Vector3 acceleration => Vector3.zero;
    public static bool GetKey(KeyCode key) => false;
    public static bool GetKeyDown(KeyCode key) => false;
    public static bool GetKeyUp(KeyCode key) => false;
    public static bool GetMouseButtonDown(int button) => false;
  }

  public enum KeyCode {
    None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
    Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
    A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276
  }
}
