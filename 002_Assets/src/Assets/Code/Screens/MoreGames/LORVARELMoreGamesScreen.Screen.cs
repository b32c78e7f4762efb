/*
 * Runs the more-games screen, which lists cross-promoted apps from the xpromo config and opens a
 * detail popup for the one picked. InitBase holds the screen's dependencies and builds a fresh
 * Init on each switchTo. Init wires the home button, the popup's close button and the scrolling
 * controller, and then shows either the game grid or, when a game was passed in, that game's popup
 * straight away. Each grid entry is a GameItem that creates a cross-promo button, queues its icon
 * download on a shared queue, and borrows its view from a GamePlaceBinding pool when the layout
 * asks for one. Everything Init subscribes to or builds goes into one DisposableTracker, which
 * Dispose releases.
 */
using System;
using System.Linq;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.enums;
using Assets.Code.UI;
using Assets.modules.screen_controller;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.Data;
using com.beltelor.ObroVia.Init;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.ui;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Pools;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using Smooth.Dispose;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Code.Screens.MoreGames {
    public class LORVARELMoreGamesScreen : ScreenBehaviour {
        [SerializeField, NotNull, FormerlySerializedAs("selectedGamePopup")] private SelectedGamePopup _selectedGamePopup;
        [SerializeField, NotNull] private GamePlaceBinding prefabBinding;
        [SerializeField, NotNull] private UIClickForwarder home;

        [SerializeField, NotNull] private DynamicVerticalLayout dynamicLayout;
        [SerializeField, NotNull] private ControllerScrollingGameObject _controllerScrolling;

        [SerializeField, NotNull] private GameObject topBar;

        /// <summary>
        /// Every grid item reports this fixed height and a quarter of the layout width to
        /// DynamicVerticalLayout. No item has its own size.
        /// </summary>
        const float PART_LAYOUT_ITEM_HEIGHT = 350;
        static readonly Percentage PART_LAYOUT_ITEM_WIDTH = new Percentage(0.25f);

        /// <summary>
        /// Decides what closing the popup means. CLOSE_POP_UP makes closeSelectedGamePopup report
        /// the back press as handled, so the user stays on the list. BACK_TO_HOME_SCREEN makes it
        /// report unhandled, so the back press goes on to base.handleBack or to a back event.
        /// </summary>
        public enum BackButtonBehavior : byte {
            CLOSE_POP_UP, BACK_TO_HOME_SCREEN
        }

        /// <summary>
        /// Built once with the screen's dependencies. It is shared by every Init that switchTo
        /// creates, and those reach the serialized fields through backing.
        /// </summary>
        public class InitBase : DefaultScreen {
            readonly LORVARELMoreGamesScreen backing;
            readonly LORVARELAnalytics analytics;
            readonly Promise<Unit> buildButtonsGate;
            readonly ControllerScrolling.Init controllerScrolling;
            private readonly IDelayedInitSubsystem<TLPXPromoStatefulConfig> xpromoConfig;
            private readonly com.beltelor.TLPLib.Reactive.IObserver<ScreenEvent> eventStream;
            private readonly Camera canvasCamera;
            private readonly IRxVal<ScreenPosition> mouse;
            private readonly IRxVal<bool> subscribedToValsaViaKids;

            public InitBase(
                LORVARELMoreGamesScreen backing,
                LORVARELAnalytics analytics,
                IDelayedInitSubsystem<TLPXPromoStatefulConfig> xpromoConfig,
                com.beltelor.TLPLib.Reactive.IObserver<ScreenEvent> eventStream,
                Camera canvasCamera,
                IRxVal<ScreenPosition> mouse,
                IRxVal<bool> subscribedToValsaViaKids
            ) : base(ScreensEnum.MoreGames, null) {
                this.backing = backing;
                this.analytics = analytics;
                this.xpromoConfig = xpromoConfig;
                this.eventStream = eventStream;
                this.canvasCamera = canvasCamera;
                this.mouse = mouse;
                this.subscribedToValsaViaKids = subscribedToValsaViaKids;
            }

            public GameObject topBar {
                get { return backing.topBar; }
            }

            /// <summary>
            /// Returns false here. Back presses on this screen are handled by Init.handleBack.
            /// </summary>
            public override bool backButtonEnabled {
                get { return false; }
            }

            public override GameObject gameObject {
                get { return backing.gameObject; }
            }

            // Micro-optimizations that prevent garbage generation inside map()
            static readonly ASyncNAtATimeQueue<CrossPromoButton, Texture2D> texture2dQueue =
                ASyncNAtATimeQueue.a(
                    (CrossPromoButton buttton) => {
                        buttton.url.strict.forSideEffects();
                        return buttton.texture;
                    },
                    2
                );

            /// <summary>
            /// Pairs a lazily built icon URL with the future texture fetched from it. Equality and
            /// hashing compare both members.
            /// </summary>
            struct CrossPromoButton : IEquatable<CrossPromoButton> {
                public readonly LazyVal<Url> url;
                public readonly Future<Texture2D> texture;

                /// <summary>
                /// The URL is the shared baseUrl joined to the button's iconUrl and is built only
                /// when first forced. The texture future is chained on that URL, made
                /// non-cancellable, and has fetch errors dropped from it.
                /// </summary>
                public static CrossPromoButton create(TLPXPromoSharedConfig config, XPromoGridButtonSettings buttonSetting) {
                    var promoUrl = F.lazy(() => config.baseUrl + buttonSetting.iconUrl);
                    var textureF = promoUrl.asFuture().flatMap(
                        url => Cancellable.asNonCancellable(PromoImageFetcher.fetch(url)).dropError()
                    );

                    return new CrossPromoButton(promoUrl, textureF);
                }
                public CrossPromoButton(
                    LazyVal<Url> url, Future<Texture2D> texture
                ) {
                    this.url = url;
                    this.texture = texture;
                }
                public override string ToString() {
                    return string.Concat("CrossPromoButton(url: ", this.url, ", texture: ", this.texture, ")");
                }
                public override int GetHashCode() {
                    unchecked {
                        return (0 * 397 ^ (((object) this.url) == null ? 0 : ((object) this.url).GetHashCode())) * 397 ^ this.texture.GetHashCode();
                    }
                }
                public bool Equals(CrossPromoButton other) {
                    if (!(((object) this.url).Equals(other.url))) return false;
                    return this.texture.Equals(other.texture);
                }
                public override bool Equals(object obj) {
                    if (obj == null) return false;
                    return obj is CrossPromoButton && this.Equals((CrossPromoButton) obj);
                }
                public static bool operator ==(CrossPromoButton left, CrossPromoButton right) {
                    return left.Equals(right);
                }
                public static bool operator !=(CrossPromoButton left, CrossPromoButton right) {
                    return !left.Equals(right);
                }
            }

            /// <summary>
            /// Builds one button outside the pool, for a single spot on another screen. Its texture
            /// fetch is queued at once. Disposing the returned Init destroys the spot's game object
            /// instead of returning it to a pool.
            /// </summary>
            public static GamePlaceBinding.Init prepareButtonForStartScreen(
                TLPXPromoSharedConfig sharedConfig, 
                XPromoGridButtonStatefulSettings appStatefulSettings,
                GamePlaceBinding gamePlaceSpot,
                IRxVal<bool> showInstallBadge,
                Act<Future<Texture2D>> openGame
            ) {
                CrossPromoButton button = CrossPromoButton.create(sharedConfig, appStatefulSettings.gridButtonSettings);
                IRxRef<bool> newGameRx = appStatefulSettings.isNew;
                string name = appStatefulSettings.gridButtonSettings.name;
                texture2dQueue.enqueue(button);

                return new GamePlaceBinding.Init(
                    Disposable.unpooled(gamePlaceSpot, spot => Destroy(spot.gameObject)),
                    textureFtr: button.texture,
                    name: name,
                    newGameRx: newGameRx,
                    showInstallBadge: showInstallBadge,
                    openGame: openGame);
            }

            /// <summary>
            /// Each call builds a new Init with new subscriptions. The caller must dispose the
            /// previous one.
            /// </summary>
            public Init switchTo(
                IUsableScreen<ScreensEnum> switchFrom,
                Option<ScreenEventMoreGamesClicked.XPromoGameData> gameToOpen) =>
                new Init(this, switchFrom, gameToOpen);

            public Option<IScreenWithCoinsView> asScreenWithCoinsView {
                get { return F.none_; }
            }

            // ================================================================================
            // Generating UI

            // Written like this for performance reasons
            // (micro optimization) - evading allocations of lambda
            class GameItem : DynamicVerticalLayout.IElementWithViewData, IDisposable {
                /// <summary>
                /// Created in the constructor, so the icon fetch is queued as soon as the config is
                /// read, before the layout asks for a view.
                /// </summary>
                readonly CrossPromoButton crossPromoButton;

                readonly XPromoGridButtonStatefulSettings appStatefulSettings;
                readonly string name;
                readonly IRxRef<bool> newGameRx;
                readonly Act<XPromoGridButtonStatefulSettings, Future<Texture2D>> openGameFn;
                readonly GameObjectPool<GamePlaceBinding> pool;
                readonly IRxVal<bool> showInstallBadge;

                public GameItem(GameObjectPool<GamePlaceBinding> pool,
                    IRxVal<bool> showInstallBadge,
                    TLPXPromoSharedConfig sharedConfig,
                    XPromoGridButtonStatefulSettings appStatefulSettings,
                    Act<XPromoGridButtonStatefulSettings, Future<Texture2D>> openGameFn) {
                    this.pool = pool;
                    this.name = appStatefulSettings.gridButtonSettings.name;
                    this.newGameRx = appStatefulSettings.isNew;
                    this.openGameFn = openGameFn;
                    this.appStatefulSettings = appStatefulSettings;
                    this.showInstallBadge = showInstallBadge;

                    this.crossPromoButton = CrossPromoButton.create(sharedConfig, appStatefulSettings.gridButtonSettings);
                    texture2dQueue.enqueue(this.crossPromoButton);
                }

                public float height { get { return PART_LAYOUT_ITEM_HEIGHT; } }
                public Percentage width { get { return PART_LAYOUT_ITEM_WIDTH; } }
                public Option<DynamicVerticalLayout.IElementWithViewData > asElementWithView {
                    get { return this.some<DynamicVerticalLayout.IElementWithViewData>(); }
                }
                /// <summary>
                /// Called by the layout when the item needs a view. The binding is borrowed from
                /// the pool as a disposable and parented with its local transform kept. A tap
                /// forwards this item's settings together with the texture future to openGameFn.
                /// </summary>
                public DynamicVerticalLayout.IElementView createItem(Transform parent) {
                    Disposable<GamePlaceBinding> part = pool.BorrowDisposable();
                    part.value.transform.SetParent(parent, false);
                    return new GamePlaceBinding.Init(
                        backingD: part,
                        textureFtr: this.crossPromoButton.texture,
                        name: this.name,
                        newGameRx: this.newGameRx,
                        showInstallBadge: showInstallBadge,
                        openGame: textureFtr => this.openGameFn(this.appStatefulSettings, textureFtr));
                }

                /// <summary>
                /// Destroys the downloaded texture once its future completes. The texture therefore
                /// outlives the pooled views that show it and is freed only when the tracker
                /// disposes this item.
                /// </summary>
                public void Dispose() {
                    crossPromoButton.texture.onComplete(Destroy);
                }
            }

            /// <summary>
            /// One live session of the screen. The popup and the tracker belong to this instance
            /// and are released in Dispose.
            /// </summary>
            public class Init : ForwardedScreen<InitBase>, GameUsableScreen {
                readonly ControllerScrolling.Init controllerScrolling;

                /// <summary>
                /// Holds the popup opened last, or none. closeSelectedGamePopup and Dispose both
                /// dispose it and clear it.
                /// </summary>
                private Option<SelectedGamePopup.Init> selectedGamePopup = F.none_;
                readonly DisposableTracker tracker = new DisposableTracker();

                public Init(
                    InitBase initBase,
                    IUsableScreen<ScreensEnum> switchFrom,
                    Option<ScreenEventMoreGamesClicked.XPromoGameData> gameToOpen
                ) : base(initBase) {
                    // ================================================================================
                    // Subscriptions

                    var partLayoutItemPool = GameObjectPool.a(GameObjectPool.Init<GamePlaceBinding>.noReparenting(
                        "list item pool",
                        instantiate: () => initBase.backing.prefabBinding.clone(),
                        shouldCache: true));

                    initBase.backing.home.onClick.subscribe(tracker, _ => initBase.eventStream.push(ScreenEventHomeClicked.instance));

                    // The popup starts hidden. Only a SelectedGamePopup.Init built in openGame
                    // brings it into use.
                    initBase.backing._selectedGamePopup.gameObject.SetActive(false);
                    controllerScrolling = new ControllerScrollingGameObject.Init(
                        initBase.backing._controllerScrolling, initBase.canvasCamera, initBase.mouse, F.none_
                    );
                    // Tracking the controller disposes it with the rest of the session. Enabling
                    // comes after tracking.
                    tracker.track(controllerScrolling);
                    controllerScrolling.setEnabled(true);
                    // Closing the popup runs the same path as a device back press. If neither the
                    // popup nor the base screen handles it, a back event is pushed so the owner of
                    // the screen can navigate away.
                    initBase.backing._selectedGamePopup.closeButton.subscribe(tracker, _ => {
                        if (!handleBack())
                        {
                            initBase.eventStream.push(ScreenEventBackClicked.default_);
                        }
                    });

                    // With no game passed in, the grid is built. With one, its popup opens
                    // directly and no grid is built.
                    gameToOpen.voidFold(
                        () => {
                            // Waits for the delayed xpromo config. The wait is tracked, so
                            // disposing Init before the config arrives cancels the callback.
                            tracker.track(initBase.xpromoConfig.future.onCompleteCancellable((TLPXPromoStatefulConfig config) => {
                                var buttons = config.apps.Select(appStatefulSettings => {
                                    // The badge is true only while the user is subscribed and the
                                    // app is not yet installed. For example, subscribed and not
                                    // installed gives true, and subscribed and installed gives
                                    // false.
                                    IRxVal<bool> showInstallBadge = initBase.subscribedToValsaViaKids.map(subscribed => subscribed && !appStatefulSettings.isInstalled);

                                    return new GameItem(
                                        partLayoutItemPool, showInstallBadge, config.shared, appStatefulSettings,
                                        (buttonSettings, ftrTexture) => this.openGame(buttonSettings, ftrTexture, BackButtonBehavior.CLOSE_POP_UP)
                                    );
                                }).ToArray();
                                foreach (GameItem button in buttons) {
                                    // Tracking each item frees its texture when the session is
                                    // disposed.
                                    this.tracker.track(button);
                                }
                                tracker.track(new DynamicVerticalLayout.Init(initBase.backing.dynamicLayout, buttons.upcast<GameItem, DynamicVerticalLayout.IElementData>(), false));
                            }));
                            // This reads the config value only if it is already present when the
                            // screen opens. For each app, it sends a fire-and-forget request to
                            // every view-tracking URL.
                            foreach (TLPXPromoStatefulConfig config in backing.xpromoConfig.future.value) {
                                foreach (XPromoGridButtonStatefulSettings buttonSetting in config.apps) {
                                    foreach (string url in buttonSetting.gridButtonSettings.trackingIconView) {
                                        new WWW(url).forSideEffects();
                                    }
                                }
                            }
                        },
                        game => openGame(game.settings, game.iconF, BackButtonBehavior.BACK_TO_HOME_SCREEN)
                    );

                    // Reported on every Init, whether the grid or a direct popup was shown.
                    backing.analytics.report(new AE_XPromo_ListingOpened(switchFrom.analyticsScreenName(), AE_XPromo_ListingOpened.Kind.appLaunch));
                }

                /// <summary>
                /// Sends a fire-and-forget request to each click-tracking URL of the game. It then
                /// builds the popup and stores it in selectedGamePopup. backBehavior decides later
                /// whether closing it counts as handled.
                /// </summary>
                public void openGame(
                    XPromoGridButtonStatefulSettings buttonSetting, Future<Texture2D> iconF, BackButtonBehavior backBehavior) {
                    foreach (string url in buttonSetting.gridButtonSettings.trackingIconClick) {
                        new WWW(url).forSideEffects();
                    }
                    this.selectedGamePopup = new SelectedGamePopup
                        .Init(backing.backing._selectedGamePopup, buttonSetting, iconF, backBehavior, backing.analytics)
                        .some();
                }

                /// <summary>
                /// Returns whether the back press was consumed. With no popup it returns false.
                /// With a popup, it disposes the popup and returns true only for CLOSE_POP_UP.
                /// Either way the popup field ends as none.
                /// </summary>
                private bool closeSelectedGamePopup()
                {
                    bool handled = this.selectedGamePopup.isSome;
                    foreach (SelectedGamePopup.Init popup in this.selectedGamePopup)
                    {
                        handled = popup.backBehavior == BackButtonBehavior.CLOSE_POP_UP;
                        popup.Dispose();
                    }
                    this.selectedGamePopup = F.none_;

                    return handled;
                }

                public Option<IScreenWithCoinsView> asScreenWithCoinsView {
                    get { return F.none_; }
                }

                /// <summary>
                /// The popup gets the first chance at the back press. The base screen is asked only
                /// when the popup did not consume it.
                /// </summary>
                public override bool handleBack() {
                    return closeSelectedGamePopup() || base.handleBack();
                }

                /// <summary>
                /// Disposes the popup first and then the tracker, which releases subscriptions,
                /// GameItem textures, the layout and the scrolling controller. The controller is
                /// disabled last.
                /// </summary>
                public void Dispose() {
                    foreach (var popupInit in selectedGamePopup) popupInit.Dispose();
                    this.selectedGamePopup = F.none_;
                    this.tracker.Dispose();
                    this.controllerScrolling.setEnabled(false);
                }
            }
        }
    }
}
