// Stand-in for the Unity engine: UnityEngine.Assertions. The files import the namespace but call
// none of its members.
namespace UnityEngine.Assertions {
  public static class Assert { }
}
