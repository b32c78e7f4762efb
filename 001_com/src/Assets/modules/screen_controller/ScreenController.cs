/*
 * Drives navigation between screens. A history stack holds the visited screens, and a reactive
 * active reference mirrors the top of that stack. Each value assigned to the reference makes that
 * screen's game object active, runs its onEnter and then the caller's onEnterScreen callback, so
 * each navigation method first changes the stack and then publishes stack.current. A per-frame
 * poll turns a back press on the active screen into userClickedBack. That method lets an external
 * handler, an ignore rule and the screen itself consume the press, in that order, before the stack
 * is popped.
 */
using System;
using System.Collections.Immutable;
using JetBrains.Annotations;
using com.beltelor.TLPLib.Data.scenes;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using System.Collections.Generic;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.validations;

namespace Assets.modules.screen_controller {
  public class ScreenController<TScreen, TScreenEvent, TScreenType> where TScreen : IUsableScreen<TScreenType> {
    public delegate bool IgnoreBackClicks();

    public IRxVal<TScreen> active { get { return _active; } }
  
    private readonly HistoryStack<TScreen> stack;
    private readonly IRxRef<TScreen> _active;
    public readonly Subject<TScreenEvent> eventStream;
    private readonly IEqualityComparer<TScreen> comparer;

    private readonly Fn<bool> userClickedBackHanded;
    private readonly IgnoreBackClicks ignoreBackPresses;
    private readonly ILog log;
    private readonly IDisposableTracker tracker = new DisposableTracker();

    public ScreenController(
      Action<TScreen> onEnterScreen, TScreen initialScreen,
      SceneName emptySceneName,
      Subject<TScreenEvent> eventStream,
      Fn<bool> userClickedBackHanded = null,
      IgnoreBackClicks ignoreBackPresses = null,
      ILog _log = null,
      IEqualityComparer<TScreen> comparer = null
    ) {
      this.eventStream = eventStream;
      // A null handler defaults to never claiming the back press, so the press falls through to
      // the screen's handleBack and then to the stack.
      this.ignoreBackPresses = ignoreBackPresses ?? (() => false);
      this.userClickedBackHanded = userClickedBackHanded ?? (() => false);
      this.comparer = comparer ?? Smooth.Collections.EqComparer<TScreen>.Default;
      log = (_log ?? Log.d).withScope(nameof(ScreenController<TScreen, TScreenEvent, TScreenType>));
      stack = new HistoryStack<TScreen>(initialScreen, emptySceneName);
      // Seeded from the stack, so active and stack.current agree from the moment the controller is
      // built.
      _active = RxRef.a(stack.current);

      _active.subscribe(tracker, s => {
        if (log.isDebug()) log.debug($"active = {s.analyticsScreenName()}");
        s.gameObject.SetActive(true);
        s.onEnter();
        onEnterScreen(s);
      });

      ASync.EveryFrame(update);
    }

    /// <summary>
    /// Polls the active screen every frame. A detected back press follows the same chain as a back
    /// request made through userClickedBack.
    /// </summary>
    private bool update() {
      if (active.value.backWasPressed) {
        userClickedBack();
      }
      return true;
    }

    [PublicAPI]
    public void userClickedBack() {
      // Order matters: the external handler goes first, then the ignore rule, then the screen's
      // own handleBack. The first one to return true ends the chain.
      if (userClickedBackHanded()) return;
      if (ignoreBackPresses()) return;
      if (_active.value.handleBack()) return;
      // When only the initial screen is left there is nothing to go back to, so the press is
      // dropped instead of popping the last entry.
      if (stack.size == 1) return;
      back();
    }

    [PublicAPI]
    public void back() {
      // Pops with the Once predicate, then publishes the new top of the stack so that screen is
      // entered.
      stack.pop(HistoryStack<TScreen>.Once.instance, log);
      _active.value = stack.current;
    }

    [PublicAPI]
    public void backTo(IUsableScreen screen) {
      backByPredicate(new HistoryStack<TScreen>.ToScreen(screen));
    }

    [PublicAPI]
    public void backToTags<Tag>(ImmutableSortedSet<Tag> tags, HistoryStack<TScreen>.GetTags<Tag> getTags) {
      backByPredicate(new HistoryStack<TScreen>.ByScreenTags<Tag>(tags, getTags, true));
    }

    [PublicAPI]
    public void backSkippingTagged<Tag>(ImmutableSortedSet<Tag> skipIfHasAnyOfTheseTags, HistoryStack<TScreen>.GetTags<Tag> getTags) {
      backByPredicate(new HistoryStack<TScreen>.ByScreenTags<Tag>(skipIfHasAnyOfTheseTags, getTags, false));
    }

    private void backByPredicate(HistoryStack<TScreen>.PopPredicate predicate) {
      stack.pop(predicate, log);
      _active.value = stack.current;
    }

    /// <summary>
    /// The current screen decides. If it does not want to stay in history when leaving for
    /// newScreen, the new screen replaces it instead of being pushed on top of it.
    /// </summary>
    [PublicAPI]
    public void goToNextScreen(TScreen newScreen) => goToScreen(newScreen, !stack.current.recordInHistory(newScreen));
    [PublicAPI]
    public void replaceCurrentScreen(TScreen newScreen) { goToScreen(newScreen, true); }

    [PublicAPI]
    public void logStackState(ILog log, Log.Level level, string message) {
      stack.logStackState(log, level, message);
    }

    private void goToScreen(TScreen newScreen, bool replace) {
      // Going to the screen that is already active is logged as an error and ignored, so neither
      // onLeave nor onEnter fires.
      if (comparer.Equals(newScreen, _active.value)) {
        stack.logStackState(log, Log.Level.ERROR, "Trying to go to same screen!");
        return;
      }
      // If the screen is already in the history, the stack is popped back to it instead of pushing
      // a duplicate. In that case the replace flag has no effect.
      if (stack.contains(newScreen)) {
        stack.logStackState(log, Log.Level.ERROR,
          $"New screen {newScreen} ({nameof(replace)}={replace}) is already in the screens stack, " + 
          "going back to it instead!");
        backTo(newScreen);
        return;
      }

      // onLeave runs on the outgoing screen before the stack changes. For a DefaultScreen this
      // deactivates its game object, and the assignment below activates the incoming one.
      stack.current.onLeave();
      
      if (replace) {
        stack.replace(newScreen, log);
      } else {
        stack.push(newScreen, log);
      }
      // Publishing runs the subscription from the constructor: the screen's game object is
      // activated, then onEnter runs, then the onEnterScreen callback.
      _active.value = newScreen;
    }
  }
}
