/*
 * Runs the pause panel of a block-building game. The MonoBehaviour holds serialized references to
 * three tabs (tools, shop and settings), several buttons and a tint layer, and its nested Init
 * wires them up at runtime. Init builds the shop dialog and the upgrades binding, animates the
 * shown coin count toward the saved count, and keeps one selected tab in a reactive reference.
 * Header clicks, a shop tutorial stage and failed purchases can all change that tab. Subscriptions
 * are registered with a single tracker that Dispose releases.
 */
using System.Collections;
using Assets.Code.Blocks;
using Assets.Code.Currency;
using Assets.Code.Init;
using static Assets.Code.Init.ScreensInitPart;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Shop;
using Assets.modules.screen_controller;
using Assets.Code.Screens.enums;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.ObroVia.tlpiab;
using com.beltelor.TLPLib.Binding;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Tween.fun_tween;
using com.beltelor.TLPLib.Components.ui;
using com.beltelor.TLPLib.Components.sorting_layer;
using com.beltelor.TLPLib.Android;
using Code.Blocks;
using MinecraftUpgradables = global::Code.Blocks.MinecraftUpgradables;
using JetBrains.Annotations;
using UnityEngine;
using Scene = UnityEngine.SceneManagement.Scene;
using Button = UnityEngine.UI.Button;
using Toggle = UnityEngine.UI.Toggle;
using com.beltelor.TLPLib.Components;
using Assets.modules.module_sounds;

namespace Assets.Code.Screens.Bindings {
  public class MinecraftPausePanelBinding : MonoBehaviour {
    [SerializeField, NotNull] PausePanelBinding _pausePanelBinding;
    [SerializeField, NotNull] MinecraftUpgradesAndConsumablesBinding minecraftUpgradesAndConsumablesBinding;
    [SerializeField] Tab toolsTab, shopTab, settingsTab;
    [SerializeField, NotNull] UIClickForwarder noAds;
    [SerializeField, NotNull] UIClickForwarder mapButton;
    [SerializeField, NotNull] UIClickForwarder _resetLevel;
    [SerializeField, NotNull] global::Code.Blocks.MinecraftColorsSO minecraftColors;

    [SerializeField, NotNull] CanvasSortingLayer _tint;

    [SerializeField, NotNull] SoundInfo tabSelectSound;

    public PausePanelBinding pausePanelBinding { get { return _pausePanelBinding; } }

    public UIClickForwarder resetLevel { get { return _resetLevel; } }

    public CanvasSortingLayer tint { get { return _tint; } }

    [System.Serializable]
    public struct Tab : System.IEquatable<Tab> {
      [SerializeField, NotNull] ToggleBinding _header;
      [SerializeField, NotNull] GameObject _panel;

      public Tab(ToggleBinding _header, GameObject _panel) {
        this._header = _header;
        this._panel = _panel;
      }

      public override string ToString() {
        return "Tab(_header: " + _header + ", _panel: " + _panel + ")";
      }

      /// <summary>
      /// Combines the two hashes using the multiplier 397, and a null member contributes 0.
      /// </summary>
      public override int GetHashCode() { return unchecked(0 * 397 ^ (_header == null ? 0 : _header.GetHashCode())) * 397 ^ (_panel == null ? 0 : _panel.GetHashCode()); }

      public bool Equals(Tab other) {
        return _header.Equals(other._header) && _panel.Equals(other._panel);
      }

      public override bool Equals(object obj) {
        if (obj == null) return false;
        return obj is Tab && Equals((Tab) obj);
      }

      public static bool operator ==(Tab left, Tab right) { return left.Equals(right); }

      public static bool operator !=(Tab left, Tab right) { return !left.Equals(right); }

      public ToggleBinding header { get { return _header; } }

      public GameObject panel { get { return _panel; } }
    }

    public class Init : System.IDisposable {
      readonly MinecraftPausePanelBinding backing;
      readonly VirtualCoinsModule.Init coinsModule;

      public readonly PausePanelBinding pausePanelBinding;
      public readonly MinecraftUpgradesAndConsumablesBinding.Init upgradesAndConsumables;
      public IObservable<MinecraftUpgradables.Consumable> purchasedConsumable { get { return upgradesAndConsumables.purchasedConsumable; } }
      public CanvasSortingLayer tint { get { return backing.tint; } }
      public IObservable<Unit> mapButtonClick { get { return backing.mapButton.onClick; } }

      System.IDisposable coinAnimationCoroutine = F.emptyDisposable;
      readonly IDisposableTracker tracker = new DisposableTracker();

      /// <summary>
      /// The tracker goes first so that a late saved-coin change cannot start a new animation. The
      /// view value is then snapped to the saved value, so an interrupted count never stays partly
      /// done.
      /// </summary>
      public void Dispose() {
        tracker.Dispose();
        coinsModule.model.viewValue = coinsModule.model.savedValue;
        coinAnimationCoroutine.Dispose();
      }

      public Init(
        MinecraftPausePanelBinding backing,
        MinecraftUpgradables.MinecraftUpgradeModels upgradeModels,
        IScreen<ScreensEnum> playScreen,
        ShopDialog createShopDialog,
        VirtualCoinsModule.Init coinsModule,
        IRxVal<bool> showNoAdsButton,
        IObserver<ScreenEvent> eventStream,
        Option<ITLPIAB> iab,
        Option<ShopTutorialTrigger.ShopTutorialParams> maybeShopTutorialParams,
        BlockGridManager blockGridManager,
        PrefVal<bool> shopTutorialFinished
      ) {
        this.backing = backing;
        this.coinsModule = coinsModule;

        pausePanelBinding = backing._pausePanelBinding;
        // Each saved-coin change cancels the running animation and starts a new one from the
        // currently displayed value. For example, if 100 is shown and the saved value becomes 150,
        // the display climbs through ceiled integers to 150 over one second.
        coinsModule.model.savedRx.subscribe(tracker, savedCoins => {
          coinAnimationCoroutine.Dispose();
          coinAnimationCoroutine = ASync.StartCoroutine(playTween(Tweener.a<int, int>(
            TweenOps.tween(TweenOps.intCeiled, coinsModule.model.viewValue, savedCoins, false, Eases.linear, 1f),
            coinsModule.model.viewValue,
            (c, __, _) => coinsModule.model.viewValue = c
          )));
        });

        // The dialog is built under the shop tab's panel, and it is tracked so it is disposed with
        // this Init.
        var shopDialog = createShopDialog(playScreen, backing.shopTab.panel.transform, _ => { });
        tracker.track(shopDialog);
        showNoAdsButton.subscribe(tracker, backing.noAds.gameObject.SetActive);
        // Clicks are dropped while the show flag is false, so the event is pushed only while the
        // button should be visible.
        backing.noAds.onClick.filter(_ => showNoAdsButton.value).subscribe(tracker, _ => {
          eventStream.push(ScreenEventNoAdsClicked.instance);
        });

        var tabs = new[] { backing.toolsTab, backing.shopTab, backing.settingsTab };

        upgradesAndConsumables = new MinecraftUpgradesAndConsumablesBinding.Init(
          backing.minecraftUpgradesAndConsumablesBinding,
          upgradeModels,
          coinsModule.model,
          backing.minecraftColors,
          tracker,
          maybeShopTutorialParams,
          blockGridManager
        );
        // The tools tab counts as unlocked when the stored flag is set, or when a shop tutorial
        // exists and its state is anything but DontActivateTrigger. With no tutorial and the flag
        // false, the result is false.
        var shopTutorialCompleted = shopTutorialFinished.zip(
          upgradesAndConsumables.maybeShopTutorialInit
            .map(a => a.state)
            .extract(),
          (tutorialFinished, maybeShopState) =>
            tutorialFinished ||
            maybeShopState.fold(false, _state => _state != ShopTutorialTrigger.Init.State.DontActivateTrigger)
        );

        shopTutorialCompleted.subscribe(tracker, active => {
          backing.toolsTab.header.gameObject.SetActive(active);
        });
        // The shop header shows only when the tools tab is unlocked and the coin module shows its
        // plus icon.
        shopTutorialCompleted.zip(coinsModule.showPlusIcon, F.and2)
          .subscribe(tracker, active => {
            backing.shopTab.header.gameObject.SetActive(active);
          });

        // The starting tab is chosen once from the current value. Later changes to the unlock
        // state show or hide the headers but do not move the selection.
        var selectedTab = RxRef.a(
          shopTutorialCompleted.value ? backing.toolsTab : backing.settingsTab
        );
        
        // Looping over the option runs at most once. Reaching the select stage of the tutorial
        // forces the tools tab open.
        foreach(var shopIndicatorInit in upgradesAndConsumables.maybeShopTutorialInit)
          shopIndicatorInit.state.subscribe(tracker, _state => {
            if (_state == ShopTutorialTrigger.Init.State.SelectStage)
              selectedTab.value = backing.toolsTab;
          });
        // The switch to the shop happens only while the plus icon is shown, matching the condition
        // that makes the shop header visible.
        upgradesAndConsumables.notEnoughMoneyForPurchasing.subscribe(tracker, _ => {
          if (coinsModule.showPlusIcon.value)
            selectedTab.value = backing.shopTab;
        });

        // Turns each header's click stream into a stream of its own Tab and merges them, so a
        // single handler receives whichever tab was clicked.
        Observable.joinAll(tabs.map(tab => tab.header.uiClick.map(_ => tab)))
          .subscribe(tracker, tab => {
            backing.tabSelectSound.play();
            selectedTab.value = tab;
          });

        selectedTab.subscribe(tracker, activatedTab => {
          // Opening the settings or shop tab records a store view, but only when billing support
          // is present and currently true.
          if(activatedTab == backing.settingsTab || activatedTab == backing.shopTab)
            foreach(var iab_ in 
              iab.flatMap(iab_ => 
                iab_.billingSupported.value
              ).flatten()
            )
              iab_.trackStoreView();
          // Enables the header and panel of the tab equal to the selection and disables the rest,
          // so at most one panel is visible.
          foreach (var tab in tabs) {
            var enabled = tab == activatedTab;
            tab.header.setEnabled(enabled);
            tab.panel.SetActive(enabled);
          }
        });
      }

      /// <summary>
      /// Drives a tween timeline over its duration in real time, pausing while an ad is showing.
      /// </summary>
      static IEnumerator playTween(TweenTimelineElement t) {
        var interval = new CoroutineInterval(DurationExts.seconds(t.duration), TimeContext.realTimeButPauseWhenAdIsShowing);
        foreach (var progress in interval) {
          t.setRelativeTimePassed(0f, t.duration * progress.value, true, false);
          yield return null;
        }
        // The final call sets the timeline to its full duration, so the end value is applied even
        // if the last progress step fell short of 1.
        t.setRelativeTimePassed(0f, t.duration, true, false);
      }
    }
  }
}
