// Stand-in for the Unity engine: Collider, the 3D physics shape (no physics runs).
namespace UnityEngine {
  public class Collider : Component { }
}
