/*
 * Declares the two abstract layers under every level finished screen. The base Init registers its
 * behaviour as the LevelFinished screen and exposes that behaviour's game object. It also keeps a
 * tracker for subscriptions tied to the selected world, which disposeWorldBoundedScreen ends. The
 * Normal layer adds the factory that a world's prefab implements: createScreen takes the event
 * stream, world, configs, analytics, ads and optional modules, and returns an Init. Subclasses
 * must state whether they show a coins view, and may extend Dispose, which does nothing here.
 */
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Experience;
using Assets.Code.Cars.Customizable;
using Assets.Code.Models;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.modules.module_sounds;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens.LevelFinish {
  /// <summary>The screen shown when a level ends; one is made for each world.</summary>
  public abstract class LevelFinishedScreenBase : ScreenBehaviour {
    public abstract class Init : DefaultScreen, GameUsableScreen, ScreensBinding.IWorldBoundedScreen {
      readonly LevelFinishedScreenBase backing;
      /// <summary>Subscriptions that live as long as the screen's world stays selected.</summary>
      protected readonly DisposableTracker worldBoundTracker = new DisposableTracker();

      protected Init(LevelFinishedScreenBase backing) : base(ScreensEnum.LevelFinished) {
        this.backing = backing;
      }

      /// <summary>
      /// The screen's object is the object of the prefab behaviour this Init was built with.
      /// </summary>
      public override GameObject gameObject => backing.gameObject;
      public abstract Option<IScreenWithCoinsView> asScreenWithCoinsView { get; }
      /// <summary>
      /// Disposes every subscription added to worldBoundTracker; nothing here creates a new tracker
      /// afterwards.
      /// </summary>
      public void disposeWorldBoundedScreen() => worldBoundTracker.Dispose();
      /// <summary>
      /// Empty so that subclasses can override it and chain to base; world-bound subscriptions are
      /// ended by disposeWorldBoundedScreen, not here.
      /// </summary>
      public virtual void Dispose() {}
    }
  }

  /// <summary>A level finished screen that a world's prefab makes for the world's model.</summary>
  public abstract class LevelFinishedScreenNormal : LevelFinishedScreenBase {
    /// <summary>
    /// Each Option parameter may be None, and each implementation decides which of them it needs.
    /// </summary>
    public abstract Init createScreen(
      IObserver<ScreenEvent> eventStream, WorldModel world, IGameSpecificConfig config, GameConfigCommon commonConfig,
      LORVARELAnalytics analytics, Option<SoundInfo> watchAdToGetMoreCoinsSound, RewardedAds ads,
      CarMaterialFactory carMaterialFactory, Option<FreeCoinsPopupPrefab> freeCoins,
      Option<LevelUpModule.Init> levelUpModule, Option<VirtualCoinsModule.Init> coinsModuleOpt,
      Option<VirtualPremiumCurrencyModule.Init> premiumCurrencyModuleOpt,
      Option<Fn<Future<Unit>>> permissionAskerOpt
    );

    /// <summary>
    /// Hides the base Init, so an Init at this level can only be built from a
    /// LevelFinishedScreenNormal.
    /// </summary>
    public new abstract class Init : LevelFinishedScreenBase.Init {
      protected Init(LevelFinishedScreenNormal backing) : base(backing) {}
    }
  }
}
