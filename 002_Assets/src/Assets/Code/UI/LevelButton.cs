using Code.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.UI {
  /// <summary>A level button drawn on a background, with a lock shown on levels not yet open.</summary>
  public abstract class LevelButton : LevelButtonBase {
    [SerializeField] protected Image background;
    /// <summary>Optional.</summary>
    [SerializeField] protected Image lockImage;
  }
}
