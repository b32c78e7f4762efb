using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Cars.Customizable;
using Assets.Code.Configuration;
using Assets.Code.Models;
using Assets.Code.Screens.enums;
using Assets.modules.module_sounds;
using com.beltelor.TLPLib.Binding;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.ui;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.ResourceReference;
using com.beltelor.TLPLib.Tween.fun_tween;
using JetBrains.Annotations;
using Smooth.Dispose;
using unity_setting_handles;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.CarCustomization {
  /// <summary>
  /// The screen where the player dresses a car up: the car in the middle, one tab a kind of part
  /// and a list of parts in the tab; locked parts are bought with coins.
  /// </summary>
  public partial class CarCustomizationScreen {
    [SerializeField, NotNull] Transform bgParent;
    [SerializeField] UnityOptionGarageBackground garageBackground;
    [SerializeField, NotNull] Transform carParent;
    [SerializeField] float carScale = 45;
    [SerializeField, NotNull] Transform mainPanel;
    [SerializeField, NotNull] DynamicVerticalLayout partsLayout;
    [SerializeField, NotNull] UIClickForwarder resetButton, randomizeButton, playButton;
    [SerializeField, NotNull] ToggleBinding resetButtonToggle;
    [SerializeField, NotNull] AnimatedToggleBinding accessoriesTab, wheelsTab, bodiesTab, charactersTab, vfxTab;
    [SerializeField, NotNull] VerticalLayoutSeparator separatorPrefab;
    [SerializeField, NotNull] CarPartListItem partItemPrefab;
    [SerializeField, NotNull] CarPartListItemSounds sounds;
    [SerializeField] float separatorHeight = 60, itemHeight = 160;
    /// <summary>A part item's share of the list's width: 0.25 puts four items in a row.</summary>
    [SerializeField] float itemWidth = 0.25f;

    readonly Subject<Unit> lateUpdate = new Subject<Unit>();

    public void LateUpdate() => lateUpdate.push(F.unit);

    /// <summary>What the screen asks for when the player wants a locked part: its price, its id and
    /// what unlocks it once the coins are paid.</summary>
    public class UnlockPartData {
      public readonly int price;
      public readonly string uniqueId;
      public readonly Action unlock;

      public UnlockPartData(int price, string uniqueId, Action unlock) {
        this.price = price;
        this.uniqueId = uniqueId;
        this.unlock = unlock;
      }

      public override string ToString() =>
        $"{nameof(UnlockPartData)}({nameof(price)}: {price}, {nameof(uniqueId)}: {uniqueId})";
    }

    public partial class Init {
      readonly CarCustomizationScreen backing;
      readonly CarCustomizationCfg cfg;
      readonly CarMaterialFactory materialFactory;
      readonly IRxVal<bool> everythingInGameIsUnlocked;
      readonly TweenTimelineElement mainPanelPopAnimation;
      readonly Subject<UnlockPartData> _unlockPartWithCoins = new Subject<UnlockPartData>();

      /// <summary>Pushed when the player picks a locked part; the coins are checked and spent by
      /// the subscriber, which then calls the data's unlock.</summary>
      public com.beltelor.TLPLib.Reactive.IObservable<UnlockPartData> unlockPartWithCoins => _unlockPartWithCoins;

      public override GameObject gameObject => backing.gameObject;

      public Init(
        CarCustomizationScreen backing, CarCustomizationCfg cfg, CarMaterialFactory materialFactory,
        IRxVal<bool> everythingInGameIsUnlocked
      ) : base(ScreensEnum.CarSelect, "Customization") {
        this.backing = backing;
        this.cfg = cfg;
        this.materialFactory = materialFactory;
        this.everythingInGameIsUnlocked = everythingInGameIsUnlocked;
        mainPanelPopAnimation = Tweener.tweenScale(
          backing.mainPanel, Vector3.one * 0.9f, Vector3.one, Eases.quadOut, 0.2f
        );
      }

      IEnumerable<AnimatedToggleBinding> tabButtons => new[] {
        backing.accessoriesTab, backing.wheelsTab, backing.bodiesTab, backing.charactersTab, backing.vfxTab
      };

      /// <summary>The radio group shows the buttons of the tabs that have parts.</summary>
      void disableAllTabButtons() {
        foreach (var tab in tabButtons) tab.gameObject.SetActive(false);
      }

      /// <summary>One visit of the screen for one car. Disposing it removes everything it made.</summary>
      public partial class RefreshInit {
        /// <summary>Time a frame may spend on making part list items.</summary>
        static readonly Duration PART_INIT_FRAME_THRESHOLD = new Duration(8);

        readonly DisposableTracker dt = new DisposableTracker();
        readonly CarsSkinModel car;
        readonly Act<CustomizationResult> onDone;
        readonly FittingPartsData fittingPartData;
        readonly IRxRef<PartModelsForSingleCar> selectedCarParts;
        readonly CarSprites spawnedCar;
        readonly Option<CarCustomizationGarageBinding> garage;
        readonly Queue<PartItemContainer> placedPartItemContainers = new Queue<PartItemContainer>();
        readonly Subject<Unit> reevaluateLayout = new Subject<Unit>();
        readonly TabData accessoryTabData, wheelTabData, bodyTabData, characterTabData, vfxTabData;
        readonly ImmutableList<AnimatedToggleBinding.Init> tabInits;
        readonly LazyVal<PrefVal<bool>> tutorialWatched =
          F.lazy(() => PrefVal.player.boolean("car-customization-tutorial-watched", false));

        /// <summary>The part (left) or the empty slot of a part type (right) last picked in the list.</summary>
        Option<Either<CarPartModel, CarPartType>> currentlySelectedPart = Option<Either<CarPartModel, CarPartType>>.None;
        Option<TabData> currentTab = Option<TabData>.None;

        CarCustomizationScreen binding => backing.backing;

        public IRxVal<bool> coinsViewEnabled => RxVal.cached(true);
        public IRxVal<bool> expViewEnabled => RxVal.cached(false);
        public IRxVal<bool> premiumCurrencyViewEnabled => RxVal.cached(false);
        public Option<IScreenWithCoinsView> asScreenWithCoinsView => F.some<IScreenWithCoinsView>(this);

        /// <param name="onDone">Gets the parts picked when the player goes on to play (goToPlay) or
        /// leaves with back.</param>
        public RefreshInit(Init backing, CarsSkinModel car, Act<CustomizationResult> onDone) : base(backing) {
          this.car = car;
          this.onDone = onDone;
          var unlockCfg = backing.cfg.partUnlocksForAllCarsCfg;
          var sprites = car.binding.sprites;

          fittingPartData = car.getFittingPartData(sprites, unlockCfg);
          defaultCarParts = modelsOf(sprites.defaultCarParts(), unlockCfg);
          allDefaultParts = defaultPartsOf(defaultCarParts, fittingPartData, backing.cfg.percentOfCarPartsUnlockedFromGroupByDefault);
          selectedCarParts = RxRef.a(modelsOf(car.currentCarParts.parts.value, unlockCfg));

          garage = binding.garageBackground == null
            ? Option<CarCustomizationGarageBinding>.None
            : binding.garageBackground.value.map(CraeteBg);

          // The car shown is a copy of the car's own prefab, dressed anew on every change of parts.
          spawnedCar = Instantiate(sprites, binding.carParent, false);
          spawnedCar.transform.localScale = Vector3.one * binding.carScale * spawnedCar.iconScaleFactor;
          var carInstance = spawnedCar;
          dt.track(() => Destroy(carInstance.gameObject));
          selectedCarParts.subscribe(dt, parts => {
            carInstance.spawnCarParts(new CarSprites.LoaderArgs(
              parts.partsForSingleCar(), Layers.UI.some(), backing.materialFactory
            ));
            foreach (var part in carInstance.parts) part.customizationUiInit();
          });

          binding.lateUpdate.subscribe(dt, GarageUpdate);
          binding.lateUpdate.subscribe(dt, _ => {
            foreach (var part in carInstance.parts) if (part) part.inMenuUpdate();
          });

          var removable = new PartGroupFns(UnequipAccessory, IsAccessoryEquipped).some();
          IDictionary<CarPartType, ImmutableHashSet<CarPartModel<AccessoryPartBinding>>> accessoriesOn(CarPartSelectionTab tab) =>
            fittingPartData.accessories.Where(kv => kv.Key.selectionTab == tab).toDict();
          ImmutableHashSet<CarPartModel<B>> defaultsOf<B>() where B : CarPartBinding =>
            allDefaultParts.OfType<CarPartModel<B>>().ToImmutableHashSet();

          accessoryTabData = createTabData(
            CarPartSelectionTab.Accessories, accessoriesOn(CarPartSelectionTab.Accessories),
            defaultsOf<AccessoryPartBinding>(), binding.accessoriesTab, m => ToggleAccessory(m), removable
          );
          wheelTabData = createTabData(
            CarPartSelectionTab.Wheels, fittingPartData.wheels, defaultsOf<WheelPartBinding>(), binding.wheelsTab,
            Set, Option<PartGroupFns>.None
          );
          bodyTabData = createTabData(
            CarPartSelectionTab.Bodies, fittingPartData.bodies, defaultsOf<BodyPartBinding>(), binding.bodiesTab,
            SetBody, Option<PartGroupFns>.None
          );
          characterTabData = createTabData(
            CarPartSelectionTab.Characters, accessoriesOn(CarPartSelectionTab.Characters),
            defaultsOf<AccessoryPartBinding>(), binding.charactersTab, m => ToggleAccessory(m), removable
          );
          vfxTabData = createTabData(
            CarPartSelectionTab.Vfx, accessoriesOn(CarPartSelectionTab.Vfx),
            defaultsOf<AccessoryPartBinding>(), binding.vfxTab, ToggleVfx, removable
          );

          var binds = new[] {
            F.t(accessoryTabData, (Action) bindAccessories), F.t(wheelTabData, (Action) bindWheels),
            F.t(bodyTabData, (Action) bindBodies), F.t(characterTabData, (Action) bindCharacters),
            F.t(vfxTabData, (Action) bindVfx)
          };
          // Only tabs with parts get a button.
          tabInits = binds
            .Where(t => t._1.groups.Any())
            .Select(t => {
              var tabData = t._1;
              var bind = t._2;
              return new AnimatedToggleBinding.Init(tabData.button, () => {
                currentTab = tabData.some();
                bind();
              }).tap(a => dt.track(a));
            })
            .ToImmutableList();

          // A rebuild shows the current tab again, with the lock and selection states read anew;
          // unlike a switch of tabs, it does not pop the panel.
          reevaluateLayout.subscribe(dt, _ => {
            foreach (var tab in currentTab) {
              disableAll();
              currentLayout = initPanel(tab).some();
            }
          });

          binding.playButton.onClick.subscribe(dt, _ => onDone(CreateCustomizationResult(true)));

          switchTabs(!backing.cfg.showCustomizationTutorial || tutorialWatched.strict.value);
        }

        public override bool handleBack() {
          onDone(CreateCustomizationResult(false));
          return base.handleBack();
        }

        public void Dispose() {
          disableAll();
          currentLayout = Option<DynamicVerticalLayout.Init>.None;
          placedPartItemContainers.Clear();
          dt.Dispose();
        }

        /// <summary>The garage drives in and the panel pops up once; then the tutorial counts as watched.</summary>
        void runAnimations() {
          foreach (var g in garage) g.createIntroAnimation(Eases.cubicOut, 0.6f).managed().play();
          backing.mainPanelPopAnimation.managed().play();
          tutorialWatched.strict.value = true;
        }

        /// <summary>
        /// A part is usable when it is a default one, it was unlocked for this car or everything in
        /// the game is unlocked.
        /// </summary>
        bool isUsable(CarPartModel part) => part switch {
          CarPartModel<BodyPartBinding> b => b.isUsable(car, allDefaultParts, backing.everythingInGameIsUnlocked),
          CarPartModel<WheelPartBinding> w => w.isUsable(car, allDefaultParts, backing.everythingInGameIsUnlocked),
          CarPartModel<AccessoryPartBinding> a => a.isUsable(car, allDefaultParts, backing.everythingInGameIsUnlocked),
          _ => false
        };

        Option<CarPartModel<Binding>> getRandomUnlockedPart<Binding>(
          CarPartType type, ImmutableHashSet<CarPartModel<Binding>> parts, ImmutableHashSet<CarPartModel> defaultParts
        ) where Binding : CarPartBinding =>
          parts
            .Where(p => p.binding.type == type && p.isUsable(car, defaultParts, backing.everythingInGameIsUnlocked))
            .ToArray()
            .random();

        bool isSelected(CarPartModel part) {
          var parts = selectedCarParts.value;
          return Equals(parts.body, part)
            || parts.rightWheels.exists(w => Equals(w, part)) || parts.leftWheels.exists(w => Equals(w, part))
            || parts.accessories.Any(a => Equals(a, part));
        }

        /// <summary>
        /// One group of a tab: a separator with the part type's title, an empty-slot item when the
        /// type can be removed, then an item for each part, cheapest first.
        /// </summary>
        ImmutableList<DynamicVerticalLayout.IElementData> createLayoutDataGroup<Binding>(
          CarPartSelectionTab tab,
          KeyValuePair<CarPartType, ImmutableHashSet<CarPartModel<Binding>>> group,
          ImmutableHashSet<CarPartModel<Binding>> defaultParts,
          Act<CarPartModel<Binding>> setPart,
          Option<PartGroupFns> removablePartFns
        ) where Binding : CarPartBinding {
          var type = group.Key;
          var elements = ImmutableList.CreateBuilder<DynamicVerticalLayout.IElementData>();
          elements.Add(new SeparatorData(binding.separatorPrefab, binding.separatorHeight, type.partTitle));
          foreach (var fns in removablePartFns) {
            if (!type.removable) continue;
            elements.Add(new PartItemData(
              this, Either<CarPartModel, CarPartType>.Right(type), Option<ColorData>.None, () => !fns.isEquipped(type), () => {
              fns.unequip(type);
              currentlySelectedPart = Either<CarPartModel, CarPartType>.Right(type).some();
              binding.sounds.getSoundForSetCarPart(type).play();
              reevaluateLayout.push(F.unit);
            }));
          }
          var parts = group.Value
            .OrderBy(p => defaultParts.Contains(p) ? 0 : 1)
            .ThenBy(p => p.getCoinPrice(backing.cfg.baseCoinPrice))
            .ThenBy(p => p.prefKey, StringComparer.Ordinal);
          foreach (var part in parts) {
            elements.Add(new PartItemData(
              this, Either<CarPartModel, CarPartType>.Left(part), part.colorOpt, () => isSelected(part), () => {
              currentlySelectedPart = Either<CarPartModel, CarPartType>.Left(part).some();
              if (isUsable(part)) {
                setPart(part);
                binding.sounds.getSoundForSetCarPart(type).play();
              }
              else {
                binding.sounds.getSoundForLockedCarPart(type).play();
                backing._unlockPartWithCoins.push(new UnlockPartData(
                  PriceOf<Binding>(part), part.prefKey, () => {
                    part.unlockPermanentlyFor(car);
                    setPart(part);
                    reevaluateLayout.push(F.unit);
                  }
                ));
              }
              reevaluateLayout.push(F.unit);
            }));
          }
          return elements.ToImmutable();
        }

        DynamicVerticalLayout.Init initPanel(TabData tabData) =>
          new DynamicVerticalLayout.Init(binding.partsLayout, tabData.groups.SelectMany(g => g));

        /// <summary>A place in the list that gets its part item later, within a frame's time budget.</summary>
        class PartItemContainer : DynamicVerticalLayout.IElementView {
          readonly RefreshInit screen;
          readonly PartItemData data;
          readonly RectTransform container;
          Option<CarPartListItem> item = Option<CarPartListItem>.None;
          Option<Future<CarPartSpritesBase>> icon = Option<Future<CarPartSpritesBase>>.None;

          public bool isDisposed { get; private set; }
          public RectTransform rectTransform => container;

          public PartItemContainer(RefreshInit screen, PartItemData data, Transform parent) {
            this.screen = screen;
            this.data = data;
            var go = new GameObject(nameof(PartItemContainer));
            container = go.AddComponent<RectTransform>();
            container.SetParent(parent, false);
            screen.placedPartItemContainers.Enqueue(this);
          }

          /// <summary>False while the part's sprites are still loading.</summary>
          public bool tryInitElement() {
            foreach (var part in data.selection.leftValue) {
              if (icon.isNone) icon = loaderFor(part.binding).loadAsync(LoadPriority.High).some();
              if (icon.get.value.isNone) return false;
            }
            var listItem = Instantiate(screen.binding.partItemPrefab, container, false);
            var rt = (RectTransform) listItem.transform;
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;
            rt.sizeDelta = rt.anchoredPosition = Vector2.zero;
            item = listItem.some();
            var picked = screen.currentlySelectedPart.exists(data.selection);
            data.selection.voidFold(
              part => {
                var sprites = Instantiate(icon.get.value.get, listItem.iconParent, false);
                foreach (var color in data.color) color.applyTo(sprites, screen.backing.materialFactory);
                foreach (var partSprites in F.opt(sprites as CarPartSprites)) partSprites.customizationUiInit();
                listItem.show(
                  locked: !screen.isUsable(part), price: screen.PriceOf<CarPartBinding>(part),
                  equipped: data.equipped(), picked: picked, empty: false
                );
              },
              type => listItem.show(locked: false, price: 0, equipped: data.equipped(), picked: picked, empty: true)
            );
            listItem.click.onClick.subscribe(listItem.gameObject, _ => data.onClick());
            return true;
          }

          static IAssetLoader<CarPartSpritesBase> loaderFor(CarPartBinding binding) =>
            binding.uiOverride.fold(
              () => binding.partLoader.map(a => (CarPartSpritesBase) a),
              o => o.loader.map(a => (CarPartSpritesBase) a)
            );

          public void Dispose() {
            isDisposed = true;
            if (container) Destroy(container.gameObject);
          }
        }

        class PartItemData : DynamicVerticalLayout.IElementWithViewData {
          readonly RefreshInit screen;
          public readonly Either<CarPartModel, CarPartType> selection;
          public readonly Option<ColorData> color;
          /// <summary>Whether the part is on the car, or for an empty slot, whether the slot is empty.</summary>
          public readonly Fn<bool> equipped;
          public readonly Action onClick;

          public PartItemData(
            RefreshInit screen, Either<CarPartModel, CarPartType> selection, Option<ColorData> color,
            Fn<bool> equipped, Action onClick
          ) {
            this.screen = screen;
            this.selection = selection;
            this.color = color;
            this.equipped = equipped;
            this.onClick = onClick;
          }

          public float height => screen.binding.itemHeight;
          public Percentage width => new Percentage(screen.binding.itemWidth);
          public Option<DynamicVerticalLayout.IElementWithViewData> asElementWithView => F.some<DynamicVerticalLayout.IElementWithViewData>(this);
          public DynamicVerticalLayout.IElementView createItem(Transform parent) => new PartItemContainer(screen, this, parent);
        }

        class SeparatorData : DynamicVerticalLayout.IElementWithViewData {
          readonly VerticalLayoutSeparator prefab;
          readonly string title;

          public SeparatorData(VerticalLayoutSeparator prefab, float height, string title) {
            this.prefab = prefab;
            this.height = height;
            this.title = title;
          }

          public float height { get; }
          public Percentage width => new Percentage(1);
          public Option<DynamicVerticalLayout.IElementWithViewData> asElementWithView => F.some<DynamicVerticalLayout.IElementWithViewData>(this);

          public DynamicVerticalLayout.IElementView createItem(Transform parent) =>
            new VerticalLayoutSeparator.Init(
              Disposable.unpooled(Instantiate(prefab, parent, false), s => { if (s) Destroy(s.gameObject); }),
              title
            );
        }

        /// <summary>
        /// The models of bound parts: the same model instances the part lists hold, since models
        /// are cached by part and color.
        /// </summary>
        static PartModelsForSingleCar modelsOf(PartsForSingleCar parts, PartUnlocksForAllCarsCfg cfg) =>
          new PartModelsForSingleCar(
            CarPartModel<BodyPartBinding>.create(parts.body, cfg),
            parts.rightWheels.map(w => CarPartModel<WheelPartBinding>.create(w, cfg)),
            parts.leftWheels.map(w => CarPartModel<WheelPartBinding>.create(w, cfg)),
            parts.accessories.Select(a => CarPartModel<AccessoryPartBinding>.create(a, cfg)).ToImmutableHashSet()
          );

        /// <summary>
        /// The car's own parts, and from each part type the cheapest share of parts the config
        /// gives for free (rounded up, at most maxCarPartsUnlocked of them).
        /// </summary>
        static ImmutableHashSet<CarPartModel> defaultPartsOf(
          PartModelsForSingleCar carParts, FittingPartsData fitting, PercentOfCarPartsUnlockedFromGroupByDefault percent
        ) {
          IEnumerable<CarPartModel> freeOf<B>(IDictionary<CarPartType, ImmutableHashSet<CarPartModel<B>>> groups)
            where B : CarPartBinding =>
            groups.SelectMany(group => group.Value
              .OrderBy(p => p.binding.coinPriceMultiplier * p.colorOpt.fold(() => 1f, c => c.coinPriceMultiplier))
              .ThenBy(p => p.prefKey, StringComparer.Ordinal)
              .Take((int) Math.Min(percent.maxCarPartsUnlocked, Math.Ceiling(group.Value.Count * percent.value)))
              .Cast<CarPartModel>()
            );

          return new CarPartModel[] { carParts.body }
            .Concat(carParts.rightWheels.Select(w => (CarPartModel) w))
            .Concat(carParts.leftWheels.Select(w => (CarPartModel) w))
            .Concat(carParts.accessories)
            .Concat(freeOf(fitting.bodies))
            .Concat(freeOf(fitting.wheels))
            .Concat(freeOf(fitting.accessories))
            .ToImmutableHashSet();
        }
      }
    }
  }

  /// <summary>The part lists of one tab of the customization screen, and the tab's button.</summary>
  public class TabData {
    public readonly ImmutableList<ImmutableList<DynamicVerticalLayout.IElementData>> groups;
    public readonly AnimatedToggleBinding button;

    public TabData(ImmutableList<ImmutableList<DynamicVerticalLayout.IElementData>> groups, AnimatedToggleBinding button) {
      this.groups = groups;
      this.button = button;
    }
  }

  /// <summary>What a group of a removable part type needs for its empty-slot item.</summary>
  public class PartGroupFns {
    public readonly Act<CarPartType> unequip;
    public readonly Fn<CarPartType, bool> isEquipped;

    public PartGroupFns(Act<CarPartType> unequip, Fn<CarPartType, bool> isEquipped) {
      this.unequip = unequip;
      this.isEquipped = isEquipped;
    }
  }
}
