/*
 * Sets up the base for extra-level buttons: a serializable prefab reference, an optional wrapper
 * of it for the inspector, and an abstract MonoBehaviour. Subclasses of the MonoBehaviour build an
 * Init object that wires the button to panel refreshes, unlock state and player prefs. Clicks on
 * the shared click zone reach callers through Init.onClick.
 */
using System;
using Assets.Code;
using Assets.Code.Models;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;

namespace Code.Screens.ScreenElements {
  using com.beltelor.TLPLib.Reactive;
  [Serializable]
  public class ExtraLevelButtonPrefab : TagPrefab<ExtraLevelButtonBase> {}

  [Serializable]
  public class ExtraLevelButtonPrefabOption : UnityOption<ExtraLevelButtonPrefab> { }
  
  /** Look at ExtraLevelButtonMinecraft for a reference impl */
  [Serializable]
  public abstract class ExtraLevelButtonBase : MonoBehaviour {
    [SerializeField, NotNull]
    protected UIClickForwarder _clickZone;
    
    /// <summary>
    /// Takes the instance to wire as backing, and the tracker that owns the subscriptions made for
    /// it.
    /// </summary>
    public abstract Init create(
      ExtraLevelButtonBase backing, IDisposableTracker tracker,
      IObservable<Unit> panelWasRefreshed, IRxVal<bool> levelIsUnlocked, ExtraLevelId extraLevelId,
      WorldId worldId
    );

    public abstract class Init {
      public readonly ExtraLevelButtonBase backing;
      // levelIsUnlocked returns true if the key / requirements to open the door
      // are met.
      public readonly IRxVal<bool> levelIsUnlocked;
      /// <summary>
      /// Reads the click stream from the backing's click zone each time it is accessed.
      /// </summary>
      public IObservable<Unit> onClick => backing._clickZone.onClick;

      /// <summary>
      /// Only backing and levelIsUnlocked are kept here. The other arguments are there for subclass
      /// constructors to use.
      /// </summary>
      protected Init(ExtraLevelButtonBase backing, IDisposableTracker tracker,
                     IObservable<Unit> panelWasRefreshed, IRxVal<bool> levelIsUnlocked, 
                     ExtraLevelId extraLevelId, WorldId worldId
      ) {
        this.backing = backing;
        this.levelIsUnlocked = levelIsUnlocked;
      }
    }
  }
}
