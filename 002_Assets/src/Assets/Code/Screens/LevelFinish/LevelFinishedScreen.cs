using System;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Models;
using Assets.Code.Screens.Bindings;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Assets.Code.Screens.LevelFinish {
  using com.beltelor.TLPLib.Reactive;
  /// <summary>
  /// The level finished screen of a level played for time and stars: the complete or failed view,
  /// the time it took, the stars, and the buttons that lead on. What is shown, and in which order,
  /// is the workflow that <see cref="Init.prepareForShowing"/> sets up.
  /// </summary>
  public abstract class LevelFinishedScreen : LevelFinishedScreenNormal {
    [SerializeField, NotNull] GameObject _completeView, _failedView;
    [SerializeField, NotNull] Text _timeText;
    [SerializeField, NotNull] StarWithParticlesBinding[] _stars;
    [SerializeField] Duration _delayBetweenStars = Duration.fromSeconds(0.4f);
    [SerializeField, NotNull] GameObject _winButtons, _loseButtons;
    [SerializeField, NotNull] UIClickForwarder _home, _homeOnLose, _next, _nextOnLose;

    public new abstract class Init : LevelFinishedScreenNormal.Init {
      readonly LevelFinishedScreen backing;
      protected readonly IObserver<ScreenEvent> eventStream;
      protected readonly RewardedAds ads;
      /// <summary>Subscriptions of one showing of the screen; they end when the screen is left.</summary>
      protected readonly DisposableTracker tracker = new DisposableTracker();
      Option<LevelCompletedNormalData> shownData = F.none<LevelCompletedNormalData>();

      /// <summary>What the screen does once entered; set up for each level it is shown for.</summary>
      protected Fn<Future<Unit>> workflow = () => Future.successful(F.unit);

      /// <summary>Where the home button leads.</summary>
      protected virtual ScreenEvent onHomeClicked => ScreenEventLevelSelectClicked.instance;
      /// <summary>The screen the next button leads to, where it is not the next level.</summary>
      protected virtual Option<ScreensEnum> goToOnNextPress => F.none<ScreensEnum>();
      protected virtual ImmutableArray<UIClickForwarder> additionalWinButtons => ImmutableArray<UIClickForwarder>.Empty;
      protected virtual ImmutableArray<UIClickForwarder> additionalLoseButtons => ImmutableArray<UIClickForwarder>.Empty;

      protected Init(LevelFinishedScreen backing, IObserver<ScreenEvent> eventStream, RewardedAds ads) : base(backing) {
        this.backing = backing;
        this.eventStream = eventStream;
        this.ads = ads;

        backing._home.onClick.join(backing._homeOnLose.onClick)
          .subscribe(worldBoundTracker, _ => eventStream.push(onHomeClicked));
        backing._next.onClick.join(backing._nextOnLose.onClick)
          .subscribe(worldBoundTracker, _ => eventStream.push(new ScreenEventNextLevelClicked(goToOnNextPress)));
      }

      public override Option<IScreenWithCoinsView> asScreenWithCoinsView => F.none<IScreenWithCoinsView>();

      bool won => shownData.exists(data => data.commonData.state.isWon());

      /// <summary>
      /// Gets the screen ready for a level that ended: everything hidden, and a workflow that shows
      /// the complete view with the time and the stars after a win, the failed view after a loss,
      /// and then the buttons.
      /// </summary>
      public virtual void prepareForShowing(Either<ExtraLevelId, LevelId> levelId, LevelCompletedNormalData data) {
        hideAll();
        shownData = data.some();
        workflow = () => showResult(data).flatMap(_ => showButtonsAndRateUs());
      }

      /// <summary>The complete view with the time and the stars, or the failed view with the time.</summary>
      protected Future<Unit> showResult(LevelCompletedNormalData data) =>
        data.commonData.state.isWon()
          ? showCompleteScreen().flatMap(_ => refreshTimers(data)).flatMap(_ => showStars())
          : showFailedScreen().flatMap(_ => refreshTimers(data));

      protected void hideAll() {
        backing._completeView.SetActive(false);
        backing._failedView.SetActive(false);
        foreach (var star in backing._stars) star.setActive(false);
        setButtonsActive(false, false);
      }

      void setButtonsActive(bool winButtons, bool loseButtons) {
        backing._winButtons.SetActive(winButtons);
        backing._loseButtons.SetActive(loseButtons);
        foreach (var button in additionalWinButtons) button.gameObject.SetActive(winButtons);
        foreach (var button in additionalLoseButtons) button.gameObject.SetActive(loseButtons);
      }

      protected Future<Unit> showCompleteScreen() {
        backing._completeView.SetActive(true);
        return Future.successful(F.unit);
      }

      protected Future<Unit> showFailedScreen() {
        backing._failedView.SetActive(true);
        return Future.successful(F.unit);
      }

      /// <summary>Shows how long the level took, as minutes and seconds.</summary>
      protected Future<Unit> refreshTimers(LevelCompletedNormalData data) {
        var time = TimeSpan.FromSeconds(data.commonData.time);
        backing._timeText.text = $"{(int) time.TotalMinutes:00}:{time.Seconds:00}";
        return Future.successful(F.unit);
      }

      /// <summary>The stars come out one after another.</summary>
      protected Future<Unit> showStars() =>
        backing._stars.Aggregate(
          Future.successful(F.unit),
          (previous, star) => previous.flatMap(_ => {
            star.setActive(true);
            star.animate();
            return Future.delay(backing._delayBetweenStars, F.unit);
          })
        );

      /// <summary>Completes when the buttons that were turned on are ready.</summary>
      protected virtual Future<Unit> onButtonsActivated(bool won) => Future.successful(F.unit);

      /// <summary>The buttons for a win or a loss; after a win the player may be asked to rate the game.</summary>
      protected Future<Unit> showButtonsAndRateUs() {
        var won = this.won;
        setButtonsActive(won, !won);
        return onButtonsActivated(won).map(_ => {
          // the rate-us popup hides itself while not shown, so it is found through the main scene's Main
          if (won) foreach (var main in F.opt(Object.FindObjectOfType<Main>())) main.rateUs.show();
          return F.unit;
        });
      }

      public override void onLeave() {
        tracker.Dispose();
        base.onLeave();
      }

      public override void Dispose() {
        tracker.Dispose();
        base.Dispose();
      }
    }
  }
}
