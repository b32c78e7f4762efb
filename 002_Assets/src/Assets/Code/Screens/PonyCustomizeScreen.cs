/*
 * Builds a pony customization screen whose Init constructor creates six reusable item buttons and
 * one tab button per tab, pairing each tab item with every color entry of the same category. A
 * reactive activeTab ref drives the tab highlight, and refreshSelection fills the six buttons from
 * a shared page offset. It also sets each button's equipped and lock state from unlockedAll, the
 * static ponySkin, the unlockables store and rewarded-ad availability. Clicking an unlocked item
 * toggles it through addOrRemoveItem, which saves prefs and reapplies the skin to the Spine
 * animation, while a locked item opens a rewarded-video dialog. onEnter subscribes to ad
 * availability and disable unsubscribes it.
 */
namespace Assets.Code.Screens {
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Ads;
  using com.beltelor.ObroVia.AdNetworks;
  using com.beltelor.ObroVia.Analytics;
  using com.beltelor.ObroVia.tlpiab;
  using com.beltelor.TLPLib.Components;
  using com.beltelor.TLPLib.Concurrent;
  using com.beltelor.TLPLib.Data;
  using com.beltelor.TLPLib.dispose;
  using com.beltelor.TLPLib.Extensions;
  using com.beltelor.TLPLib.Functional;
  using com.beltelor.TLPLib.Reactive;
  using Dialog;
  using enums;
  using modules.screen_controller;
  using Pony;
  using global::Spine.Unity;
  using UnityEngine;
  using UnityEngine.UI;
  using Utils;

  public class PonyCustomizeScreen : ScreenBehaviour {
    public class Init : DefaultScreen, GameUsableScreen {
      readonly PonyCustomizeScreen backing;
      readonly LORVARELAnalytics analytics;
      readonly RewardedAds ads;
      /// <summary>
      /// Used both for the availability check in onEnter and for showing the rewarded video, so
      /// both refer to the same placement.
      /// </summary>
      readonly RewardedPlacement ponyPlacement = RewardedPlacements.PONY_ITEM;
      readonly Action refreshSelection;

      public override bool useBackground => false;
      
      public override GameObject gameObject => backing.gameObject;
      
      /// <summary>
      /// Number of item buttons created, the step used by prev/next paging, and the page size used
      /// when pre-unlocking items.
      /// </summary>
      const int ITEMS_PER_PANEL = 6;
      /// <summary>
      /// One list per tab, in tabsData order, read only by the random button.
      /// </summary>
      readonly List<List<ItemWithColor>> allTabItems = new List<List<ItemWithColor>>();
      /// <summary>
      /// Set in onEnter, it chooses GET_FREE over GET_PREMIUM for locked items.
      /// </summary>
      bool hasIncentivized;
      /// <summary>
      /// Starts as an empty subscription so that disable has something to unsubscribe even if
      /// onEnter never ran.
      /// </summary>
      ISubscription incentivizedAdSubscription = Subscription.empty;

      public UIClickForwarder play => backing.play;

      public UIClickForwarder buyAll => backing.buyAll;

      public void Dispose() { }

      public Option<IScreenWithCoinsView> asScreenWithCoinsView => F.none_;

      public Init(
        PonyCustomizeScreen backing, IRxVal<bool> unlockedAll, RewardedAds ads, Option<ITLPIAB> iabOpt,
        LORVARELAnalytics analytics, LazyVal<Factories.DialogFactory> dialogFactory
      ) : base(ScreensEnum.PonyCustomize) {
        this.backing = backing;
        this.analytics = analytics;
        this.ads = ads;

        // Stays hidden unless billing support is reported, and is shown then only while
        // unlockedAll is false.
        backing.buyAll.gameObject.SetActive(false);

        foreach (var supported in iabOpt.map(a => a.billingSupported)) {
          supported.onComplete(_ => {
            if (_.isNone) return;

            unlockedAll.subscribe(backing.gameObject, unlocked => {
              backing.buyAll.gameObject.SetActive(!unlocked);
            });
          });
        }

        // Index is the list position, later compared with colorId to decide whether an item is
        // equipped.
        for (int i = 0; i < backing.colorTabData.Count; i++) {
          backing.colorTabData[i].index = i;
        }

        var unlockables = new PonyUnlockables("pony-unlockables");
        // The static skin is replaced on each construction, then restored from prefs and applied
        // before any buttons exist.
        PonyCustomizeScreen.ponySkin = new PonySkin(backing.colorTabData);
        ponySkin.readPrefs();
        ponySkin.apply(backing.ponyAnimation);
        var itemClick = new Subject<PonyItemButton>();
        var buttons = new List<PonyItemButton>();
        for (int i = 0; i < ITEMS_PER_PANEL; i++) {
          var button = Instantiate(backing.itemButtonPrefab);
          button.transform.SetParent(backing.itemsPanel, false);
          button.gameObject.uiClick().subscribe(backing.gameObject, _ => {
            // Slots past the end of the current list have a null item, so clicks on them are
            // ignored.
            if (button.item != null) itemClick.push(button);
          });
          buttons.Add(button);
        }

        IRxRef<Tpl<PonyTabButton, TabData, List<ItemWithColor>>> activeTab = null;
        foreach (var tabData in backing.tabsData) {
          var items = new List<ItemWithColor>();
          // Counts pages as refreshSelection shows them. With six per page, the 8th pair gets
          // itemNr 2 and pageNr 2, so pairs 1–3 and 7–9 of each tab are unlocked.
          var pageNr = 1;
          var itemNr = 0;
          foreach (var itemData in tabData.items) {
            foreach (var colorData in backing.colorTabData) {
              if (itemData.category != colorData.category) continue;
              itemNr++;
              if (itemNr > ITEMS_PER_PANEL) {
                itemNr = 1;
                pageNr++;
              }
              var item = new ItemWithColor(itemData, colorData);
              items.Add(item);
              if (pageNr <= 2 && itemNr <= 3) {
                unlockables.unlock(new PonyItemData(item));
              }
            }
          }
          var button = Instantiate(backing.tabButtonPrefab);
          button.transform.SetParent(backing.tabBar, false);
          button.setIcon(tabData.tabIcon);
          // The first tab's tuple becomes the initial value; later tabs only replace it on click.
          activeTab = activeTab ?? RxRef.a(F.t(button, tabData, items));
          button.gameObject.uiClick().subscribe(backing.gameObject, _ => {
            activeTab.value = F.t(button, tabData, items);
          });
          allTabItems.Add(items);
        }

        // changes delivers (previous, next) pairs so the old tab button is deactivated, while the
        // subscription below activates the new one.
        activeTab.changes().subscribe(backing.gameObject, t => {
          t.ua((prev, next) => {
            prev._1.setActive(false);
          });
        });
        
        activeTab.subscribe(backing.gameObject, next => {
          next._1.setActive(true);
        });

        // Offset of the first shown item, captured by refreshSelection and by the prev/next
        // handlers.
        var selectedIndex = 0;
        refreshSelection = () => {
          var items = activeTab.value._3;
          // An empty tab leaves the buttons as they were.
          if (items.Count == 0) return;
          if (selectedIndex < 0) selectedIndex = 0;
          // With 10 items, next moves the offset from 0 to 6 and shows items 6–9 plus two blanks.
          // Next is then hidden because 6 is not below 10 - 6 = 4.
          if (selectedIndex >= items.Count) selectedIndex = items.Count - 1;
          for (var i = 0; i < ITEMS_PER_PANEL; i++) {
            var itemIndex = selectedIndex + i;
            var button = buttons[i];
            if (itemIndex >= items.Count) {
              button.item = null;
              button.setEquipped(false);
            } else {
              var item = items[itemIndex];
              button.item = item;
              var equipped = ponySkin.activeItems.Values.Any(pid =>
                pid.name == item.item.name && pid.colorId == item.colorData.index
              );
              button.setEquipped(equipped);

              var lockType = PonyItemButton.LockType.UNLOCKED;
              // An item is unlocked when everything is unlocked, when it is equipped, or when it
              // is in unlockables. Otherwise its lock depends on ad availability.
              if (!unlockedAll.value && !equipped && !unlockables.isUnlocked(new PonyItemData(item)))
                lockType =
                  hasIncentivized ? PonyItemButton.LockType.GET_FREE : PonyItemButton.LockType.GET_PREMIUM;

              button.setLockType(lockType);
            }
          }
          backing.prevButton.gameObject.SetActive(selectedIndex > 0);
          backing.nextButton.gameObject.SetActive(selectedIndex < items.Count - ITEMS_PER_PANEL);
        };
        activeTab.subscribe(backing.gameObject, t => {
          // Switching tabs always returns to the first page.
          selectedIndex = 0;
          refreshSelection();
        });
        backing.prevButton.onClick.subscribe(backing.gameObject, _ => {
          selectedIndex -= ITEMS_PER_PANEL;
          refreshSelection();
        });
        backing.nextButton.onClick.subscribe(backing.gameObject, _ => {
          selectedIndex += ITEMS_PER_PANEL;
          refreshSelection();
        });
        unlockedAll.subscribe(backing.gameObject, _ => refreshSelection());
        refreshSelection();

        itemClick.subscribe(backing.gameObject, button => {
          var item = button.item;
          // Unlocked items toggle immediately and the button sparkles. Locked ones ask whether to
          // watch a video.
          if (unlockables.isUnlocked(new PonyItemData(item)) || unlockedAll.value) {
            addOrRemoveItem(item);
            refreshSelection();
            button.sparkle();
          } else {
            void onComplete() {
              // Runs only from the Watch button. If showRewarded yields nothing, nothing happens.
              // The item unlocks only when videoWatched completes with true, but the buttons
              // refresh in either case.
              if (ads.showRewarded(this.analyticsScreenName(), ponyPlacement).valueOut(out var result)) {
                result.videoWatched.onComplete(complete => {
                  if (complete) {
                    unlockables.unlock(new PonyItemData(item));
                  }

                  refreshSelection();
                });
              }
            }

            var buttonData = new ModalDialog.ButtonData(
              new ModalDialog.ButtonCommonData("Watch", ModalDialog.ButtonType.POSITIVE),
              new ModalDialog.BA_Code(onComplete)
            );
            var buttonDataNo = new ModalDialog.ButtonData(
              new ModalDialog.ButtonCommonData("No, thanks", ModalDialog.ButtonType.NEGATIVE),
              ModalDialog.BA_NoOp.instance
            );
            dialogFactory.strict.createQuestion(
              "Watch a video and get this item for free?", buttonData, buttonDataNo
            );
          }
        });

        backing.random.onClick.subscribe(backing.gameObject, _ => {
          // Resets the skin, then applies a random pick from each tab's unlocked items.
          // addOrRemoveItem saves and reapplies on every pick.
          ponySkin.resetToDefault();
          foreach (var itemList in allTabItems) {
            foreach (var randomItem in itemList.Where(item => unlockables.isUnlocked(new PonyItemData(item))).ToArray().random()) {
              addOrRemoveItem(randomItem);
            }
          }
          refreshSelection();
        });
      }

      public override void onEnter() {
        base.onEnter();
        // Each availability change reports an analytics event and refreshes the locks. The no-op
        // tracker leaves the lifetime to incentivizedAdSubscription, which disable ends.
        incentivizedAdSubscription = ads.rewardedAdAvailable(ponyPlacement).map(a => a.isAvailable()).subscribe(
          NoOpDisposableTracker.instance, hasInc => {
            analytics.report(new AE_TLPAds_IncentivizedButtonRender(hasInc, this.analyticsScreenName()));
            // When TestingShortcuts is enabled, locked items always show GET_FREE.
            hasIncentivized = hasInc || TestingShortcuts.enabled;
            refreshSelection();
          }
        );
      }

      public override void disable() {
        base.disable();
        incentivizedAdSubscription.unsubscribe();
      }

      /// <summary>
      /// Categories in mustContainExactlyOne are always set, never toggled off. Those in
      /// canContainOneOrZero first have their whole prefix cleared, so a pick replaces the previous
      /// one. Other items toggle on and off together with their additionalNames.
      /// </summary>
      void addOrRemoveItem(ItemWithColor item) {
        var name = item.item.name;
        var colorIndex = item.colorData.index;
        var itemCategory = PonySkin.getItemCategory(name);
        var isMustContainExactlyOne = PonySkin.mustContainExactlyOne.Contains(itemCategory);
        var isCanContainOneOrZero = isMustContainExactlyOne || PonySkin.canContainOneOrZero.Contains(itemCategory);
        // Checked before removeWithPrefix clears the category. Checked afterwards, a one-or-zero
        // item would never be found as set and could not be toggled off.
        var itemAlreadySet = ponySkin.containsItem(name, colorIndex);
        if (isCanContainOneOrZero) {
          ponySkin.removeWithPrefix(itemCategory);
        }
        if (itemAlreadySet && !isMustContainExactlyOne) {
          ponySkin.removeItem(name);
          foreach (var additionalName in item.item.additionalNames) {
            ponySkin.removeItem(additionalName);
          }
        } else {
          ponySkin.setItem(name, colorIndex);
          foreach (var additionalName in item.item.additionalNames) {
            ponySkin.setItem(additionalName, colorIndex);
          }
        }
        // Applies to both branches, so "kunas" is set with the same color even when the item was
        // removed.
        if (name.StartsWithFast("galva")) {
          ponySkin.setItem("kunas", colorIndex);
        }
        ponySkin.savePrefs();
        ponySkin.apply(backing.ponyAnimation);
      }
    }
    /// <summary>
    /// One color choice. Its category must equal ItemData.category for the two to be paired, and
    /// index is filled in by Init at runtime.
    /// </summary>
    [Serializable]
    public class ColorTabData {
      public Material material = null;
      [NonSerialized]
      public int index = 0;
      public Color colorLight = Color.white;
      public Color colorDark = Color.white;
      public int category = 0;
    }

    /// <summary>
    /// Shared static skin, assigned by the Init constructor and not serialized.
    /// </summary>
    [NonSerialized]
    public static PonySkin ponySkin;
    public SkeletonAnimation ponyAnimation = null;

    public UIClickForwarder play = null;
    public UIClickForwarder random = null;
    public UIClickForwarder prevButton = null;
    public UIClickForwarder nextButton = null;

    /// <summary>
    /// One tab, with its icon and the items listed under it.
    /// </summary>
    [Serializable]
    class TabData {
      public Sprite tabIcon = null;
      public List<ItemData> items = null;
    }
    /// <summary>
    /// name and additionalNames are Spine slot names, and additionalNames are set or removed
    /// alongside name with the same color.
    /// </summary>
    [Serializable]
    public class ItemData {
      [SpineSlot] public string name;
      [SpineSlot] public string[] additionalNames;
      [SpineAtlasRegion] public string atlasRegion;
      public int category;
      public float iconScale = 1;
    }
    /// <summary>
    /// Item and color pair held by item buttons and wrapped in PonyItemData for unlock checks.
    /// </summary>
    public class ItemWithColor {
      public ItemData item;
      public ColorTabData colorData;

      public ItemWithColor(ItemData item, ColorTabData colorData) {
        this.item = item;
        this.colorData = colorData;
      }
    }
    [SerializeField]
    List<TabData> tabsData = null;
    public PonyTabButton tabButtonPrefab;
    public RectTransform tabBar;
    public PonyItemButton itemButtonPrefab;
    public RectTransform itemsPanel;
    public List<ColorTabData> colorTabData;
    public UIClickForwarder buyAll;
  }
}
