/*
 * Base for mini-game screens that keeps a per-player count of how many times each mini-game was
 * started and reports start and completion analytics events carrying that count. Subclasses supply
 * the key, and the tracker holds subscriptions until Dispose.
 */
using Assets.Code.Init;
using Assets.Code.Screens;
using Assets.Code.Screens.enums;
using Assets.modules.screen_controller;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using DefaultScreen = Assets.Code.Screens.DefaultScreen;

namespace Code.Screens.MiniGames {
  public abstract class MiniGame : DefaultScreen, GameUsableScreen {

    protected readonly DisposableTracker tracker = new DisposableTracker();
    public void Dispose() => tracker.Dispose();

    public abstract Option<IScreenWithCoinsView> asScreenWithCoinsView { get; }

    protected MiniGame(ScreensEnum screenType, LORVARELAnalytics analytics)
    : base(screenType) {
      this.analytics = analytics;
    }
    
    private readonly LORVARELAnalytics analytics;

    private PrefVal<uint> _playSessionPref;
    protected abstract string minigamePrefKey { get; }
    /// <summary>
    /// Created on first call and then reused; the key embeds minigamePrefKey, so each mini-game
    /// keeps its own count, starting at 0.
    /// </summary>
    protected PrefVal<uint> playSessionPref() =>(
      _playSessionPref ?? (
        _playSessionPref = PrefVal.player.uinteger($"minigame-playcount-{minigamePrefKey}", 0)
      )
    );

    protected void reportStart(AE_MiniGameStart event_ = null) {
      // Bumped before reporting, so the first start reports 1, and a later completion reports that
      // same number.
      playSessionPref().value++;
      analytics.report(
        event_ ?? new AE_MiniGameStart(minigamePrefKey, playSessionPref().value)
      );
    }

    protected void reportCompletion(AE_MiniGameComplete event_ = null) {
      analytics.report(
        event_ ?? new AE_MiniGameComplete(minigamePrefKey, playSessionPref().value)
      );
    }
  }
}
