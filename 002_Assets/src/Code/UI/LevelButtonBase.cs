using Assets.Code.Models;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Code.UI {
  /// <summary>A button of the level select screen: it shows a level's number and state.</summary>
  public abstract class LevelButtonBase : MonoBehaviour {
    [SerializeField, NotNull] protected Text label;
    [SerializeField, NotNull] UIClickForwarder _click;

    public IObservable<Unit> onClick => _click.onClick;

    /// <summary>Shows the level of this world.</summary>
    public virtual void setWorld(WorldModel world, LevelId levelId) {
      setLevelId(levelId);
    }

    /// <summary>The shown number is one-based: level id 0 shows "1".</summary>
    protected virtual void setLevelId(LevelId levelId) {
      label.text = (levelId.value + 1).ToString();
    }
  }
}
