// Stand-in for the Unity engine: Gizmos and RenderSettings, editor drawing and scene fog: held, not drawn.
namespace UnityEngine {
  public static class Gizmos {
    public static Color color { get; set; } = Color.white;
    public static void DrawLine(Vector3 from, Vector3 to) { }
    public static void DrawSphere(Vector3 center, float radius) { }
    public static void DrawRay(Vector3 from, Vector3 direction) { }
  }

  public enum FogMode { Linear = 1, Exponential, ExponentialSquared }

  public static class RenderSettings {
    public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
    public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1);
    public static float fogDensity { get; set; } = 0.01f;
    public static float fogStartDistance { get; set; }
    public static float fogEndDistance { get; set; } = 300;
  }
}
