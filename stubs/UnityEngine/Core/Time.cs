// Stand-in for the Unity engine: Time, advanced a fixed step a frame by the player loop.
namespace UnityEngine {
  public static class Time {
    /// <summary>
    /// Each frame here lasts exactly 1/60 s, scaled by timeScale, while Unity measures the real
    /// frame time.
    /// </summary>
    internal const float frameStep = 1f / 60;
    public static float time { get; private set; }
    public static float deltaTime => frameStep * timeScale;
    public static float unscaledTime { get; private set; }
    public static float unscaledDeltaTime => frameStep;
    public static float realtimeSinceStartup => unscaledTime;
    public static float timeScale { get; set; } = 1;
    public static int frameCount { get; internal set; }
    public static float fixedDeltaTime { get; set; } = 0.02f;
    public static float fixedTime { get; internal set; }

    internal static void step() { time += deltaTime; unscaledTime += frameStep; }
    internal static void reset() {
      time = unscaledTime = fixedTime = 0; timeScale = 1; frameCount = 0; fixedDeltaTime = 0.02f;
    }
  }
}
