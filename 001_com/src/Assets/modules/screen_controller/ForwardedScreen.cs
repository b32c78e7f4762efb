/*
 * Wraps another screen and forwards its screen members to it, so a subclass can override the
 * virtual ones while the rest keep the wrapped screen's behaviour. Only onBecomeActiveObs belongs
 * to the wrapper itself: it has its own subject, which is pushed from onEnter after the wrapped
 * screen's onEnter has run.
 */
using com.beltelor.TLPLib.Functional;
using UnityEngine;
using com.beltelor.TLPLib.Reactive;

namespace Assets.modules.screen_controller {
  public class ForwardedScreen<A, ScreenType> : IScreen<ScreenType> where A : IScreen<ScreenType> {
    protected readonly A backing;

    /// <summary>
    /// This subject is separate from the backing screen's own observable, so its subscribers are
    /// notified only when this wrapper's onEnter runs.
    /// </summary>
    private readonly Subject<Unit> _onBecomeActive = new Subject<Unit>();
    public Observable<Unit> onBecomeActiveObs { get { return _onBecomeActive; } }

    public ForwardedScreen(A backing) {
      this.backing = backing;
    }

    /// <summary>
    /// These four members are not virtual (backButtonEnabled, recordInHistory, associatedScene and
    /// analyticsAdditionalData), so a subclass cannot change them and they always come from the
    /// backing screen.
    /// </summary>
    public bool backButtonEnabled { get { return backing.backButtonEnabled; } }
    public virtual string baseScreenName { get { return backing.baseScreenName; } }
    public virtual string nameSuffix { get { return backing.nameSuffix; } }
    public virtual GameObject gameObject { get { return backing.gameObject; } }
    public virtual bool useBackground { get { return backing.useBackground; } }
    public virtual ScreenType screenType { get { return backing.screenType; } }
    public virtual bool handleBack() { return backing.handleBack(); }
    public bool recordInHistory(IScreen<ScreenType> newScreen) { return backing.recordInHistory(newScreen); }
    
    public virtual void onLeave() { backing.onLeave(); }

    public virtual void onEnter() {
      backing.onEnter();
      _onBecomeActive.push(F.unit); 
    }

    public virtual IRxVal<bool> blockScreenEvents { get { return backing.blockScreenEvents; } }
    public Option<IScreenAssociatedScene> associatedScene { get { return backing.associatedScene; } }
    public Option<string> analyticsAdditionalData { get { return backing.analyticsAdditionalData; } }
    public virtual bool backWasPressed { get { return backing.backWasPressed; } }
  }
}
