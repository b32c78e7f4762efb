// Stand-in for the Unity engine: TextAsset, a text file among the resources.
namespace UnityEngine {
  public class TextAsset : Object {
    public TextAsset(string text) { this.text = text; }
    public string text { get; }
  }
}
