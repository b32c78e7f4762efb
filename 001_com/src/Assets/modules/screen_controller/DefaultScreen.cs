using System;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Extensions;
using UnityEngine;
using UnityEngine.Assertions;

namespace Assets.modules.screen_controller {
  public static class DefaultScreen {
    /// <summary>
    /// Matches a lowercase letter followed by an uppercase one, marking each word boundary inside a
    /// camel-case enum name.
    /// </summary>
    public static readonly System.Text.RegularExpressions.Regex baseScreenNameRegex = 
      new System.Text.RegularExpressions.Regex("([a-z])([A-Z])");
  }
  
  /// <summary>
  /// Base screen that derives its analytics name from its screen type and signals each time it
  /// becomes active.
  /// </summary>
  public abstract class DefaultScreen<ScreenType> : IScreen<ScreenType> {
    public abstract GameObject gameObject { get; }
    public ScreenType screenType { get; }
    public string nameSuffix { get; }
    public string baseScreenName { get; }

    public IRxVal<bool> blockScreenEvents { 
      get { return _blockScreenEvents; } 
    }

    public virtual bool backButtonEnabled { get { return true; } }
    public virtual bool useBackground { get { return true; } }
    public virtual Option<IScreenAssociatedScene> associatedScene { get; } = Option<IScreenAssociatedScene>.None;
    public virtual Option<string> analyticsAdditionalData { get; } = Option<string>.None;
    public Observable<Unit> onBecomeActiveObs { get { return _onBecomeActive; } }
    /// <summary>
    /// Escape is the Android back key in Unity; subclasses override this to read back presses from
    /// another source.
    /// </summary>
    public virtual bool backWasPressed => Input.GetKeyDown(KeyCode.Escape);
    
    protected readonly IRxRef<bool> _blockScreenEvents = RxRef.a(false);
    private readonly Subject<Unit> _onBecomeActive = new Subject<Unit>();

    protected DefaultScreen(ScreenType screenType, string nameSuffix = null) {
      this.screenType = screenType;
      // A null suffix becomes empty so the joined analytics name never carries a null part.
      this.nameSuffix = nameSuffix ?? "";
      baseScreenName = computeBaseScreenName(screenType);
    }
    
    public override string ToString() {
      return $"{nameof(DefaultScreen)}[{this.analyticsScreenName()}]";
    }

    /// <summary>
    /// Return true if this screen wants to be recorded into a history when going to screen newScreen.
    /// For instance, a splash screen might not want to record itself into the history since going back
    /// from game screen back to a splash screen may soft-lock the game (you have to wait again for the
    /// splash screen to load).
    /// </summary>
    public virtual bool recordInHistory(IScreen<ScreenType> newScreen) { return true; }
    /// <summary>
    /// Returning true consumes the back press, so the controller neither pops history nor changes
    /// screen.
    /// </summary>
    public virtual bool handleBack() { return false; }

    public virtual void onEnter() {
      // Fires on every entry, including re-entry after going back, not only the first time.
      _onBecomeActive.push(F.unit); 
    }

    public virtual void disable() {
      gameObject.SetActive(false);
    }

    public virtual void onLeave() {
      // Leaving hides the screen; overrides that skip calling base keep its game object active.
      disable();
    }

    /// <summary>
    /// Splits camel case with a space, e.g. "MainMenu" becomes "Main Menu"; single-word and
    /// lowercase names pass through unchanged.
    /// </summary>
    public static string computeBaseScreenName(ScreenType screen) {
      return DefaultScreen.baseScreenNameRegex.Replace(screen.ToString(), "$1 $2");
    }
  }
}
