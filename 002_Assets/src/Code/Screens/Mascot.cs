using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace Code.Screens {
  /// <summary>
  /// The game's mascot character. Each kind of mascot says which of its animations stand for
  /// talking, jumping, being sad, thanking, and moving in or out; any of them may be missing.
  /// </summary>
  public abstract class Mascot : MonoBehaviour {
    protected abstract void changeAnimation(string animationName);

    public abstract Option<string> talkingAnimation { get; }
    public abstract Option<string> jumpingAnimation { get; }
    public abstract Option<string> sadAnimation { get; }
    public abstract Option<string> thankYouAnimation { get; }
    public abstract Option<string> movedInAnimation { get; }
    public abstract Option<string> movedOutAnimation { get; }

    /// <summary>A missing animation leaves the current one playing.</summary>
    public void runMascotAnimation(Option<string> animationName) {
      foreach (var name in animationName) changeAnimation(name);
    }

    public void setActive(bool active) => gameObject.SetActive(active);
  }
}
