/*
 * Runs the memory card mini-game. Each serialized card pair is given a randomly chosen car, whose
 * sprites are spawned into both halves, and the card positions are shuffled. Init is built through
 * create, which validates the car and pair counts; its constructor wires the quit and replay
 * buttons, deals the cards and subscribes each card's click. The click handler remembers at most
 * one open card in cardInMemory. The next opened card either matches it, which removes that pair,
 * or both cards are flipped back once their animations finish. Removing the last pair reports
 * completion and pushes _miniGameCompleted.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using AdvancedInspector;
using Assets.Code.Cars;
using Assets.Code.Cars.Customizable;
using Assets.Code.Screens;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.Code.Utils;
using Assets.modules.code_events;
using Assets.modules.code_events.Events;
using Assets.modules.screen_controller;
using Code.Screens.MiniGames;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Data;
using com.beltelor.TLPLib.Collection;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.unity_serialization;
using com.beltelor.TLPLib.validations;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;
using static System.Linq.Enumerable;
using static com.beltelor.TLPLib.Concurrent.Future;
using static com.beltelor.TLPLib.Extensions.AnyExts;
using static com.beltelor.TLPLib.Functional.F;

namespace Assets.Code.MiniGames {
  [Serializable]
  public class MemoryGameSceneRef : RuntimeSceneRefWithComponent<MemoryScreenBinding> { }

  public sealed class MemoryScreenBinding : ScreenBehaviour {
    [SerializeField, NotNull, NonEmpty]
    MemoryCardPair[] _parts;

    [SerializeField] UnityOptionUIClickForwarder quitButton;

    [SerializeField, NotNull]
    UIClickForwarder replayButton;

    /// <summary>
    /// Invoked each time a closed card is clicked open, before it is compared with the remembered
    /// card.
    /// </summary>
    [SerializeField, NotNull, CreateDerived]
    CodeEvent[] onAnyCardOpened = CodeEvent.empty;

    [SerializeField, NotNull, CreateDerived]
    CodeEvent[] onAnyCardMatched = CodeEvent.empty;

    [SerializeField, NotNull, CreateDerived]
    CodeEvent[] onAnyCardMismatched = CodeEvent.empty;

    [SerializeField, NotNull, CreateDerived, Help(HelpType.Info, "Emitted when all the memory cards are filled correctly.")]
    CodeEvent[] allMatchedCorrectly = CodeEvent.empty;

    ///<summary>
    /// Struct to represent an immutable version of MemoryCard.
    ///</summary>
    struct ClickedMemoryCard {
      public readonly MemoryCard card;
      readonly CarSprites car;

      public ClickedMemoryCard(MemoryCard card, CarSprites car) {
        this.card = card;
        this.car = car;
      }

      /// <summary>
      /// Cards match when they carry the same car sprites reference but are different toggleables.
      /// For example, the two halves of one pair share carPrefab and differ in toggleable, so
      /// matches returns true.
      /// </summary>
      public bool matches(ClickedMemoryCard other) =>
        car == other.car && card.toggleable != other.card.toggleable;
    }

    /// <summary>
    /// Binds one scene card pair to the car it shows; both halves get the same carPrefab, and that
    /// reference is what matches compares.
    /// </summary>
    struct MemoryCardPairWithCar {
      public readonly MemoryCardPair memoryCardPair;
      public readonly CarSprites carPrefab;

      public MemoryCardPairWithCar(MemoryCardPair memoryCardPair, CarSprites carPrefab) {
        this.memoryCardPair = memoryCardPair;
        this.carPrefab = carPrefab;
      }

      public void instantiate(CarMaterialFactory carMaterialFactory) {
        instantiateAt(memoryCardPair.firstPart.spawnCarInto, carMaterialFactory);
        instantiateAt(memoryCardPair.secondPart.spawnCarInto, carMaterialFactory);
      }

      /// <summary>
      /// Spawns a copy of the car sprites under t, keeping local placement rather than world
      /// position, then loads its default parts with no layer override.
      /// </summary>
      void instantiateAt(Transform t, CarMaterialFactory carMaterialFactory) {
        var spawnedCarPrefab = Instantiate(carPrefab, t, false);
        spawnedCarPrefab.applyIconOffsetAndScale();
        spawnedCarPrefab.spawnCarParts(new CarSprites.LoaderArgs(
          spawnedCarPrefab.defaultCarParts(), F.none<UnityLayer>(), carMaterialFactory
        ));
      }
    }

    public class Init : MiniGameWithCoinsReward {
      readonly MemoryScreenBinding backing;

      public override Option<IScreenAssociatedScene> associatedScene { get; }

      // List of pairings of cars and memory cards, initialized when Init is constructed.
      readonly List<MemoryCardPairWithCar> unflippedCardPairs;

      /// <summary>
      /// The one card opened and waiting for its partner, or None when the next opened card starts
      /// a new attempt.
      /// </summary>
      Option<ClickedMemoryCard> cardInMemory = Option<ClickedMemoryCard>.None;

      public override bool useBackground => false;

      /// <summary>
      /// Delay the base class waits before showing the coin reward.
      /// </summary>
      protected override Duration waitBeforeShowingCoins => 2.seconds();

      protected override string minigamePrefKey => "Memory";

      Init(
        NonEmpty<ImmutableList<CarBinding>> cars, MemoryScreenBinding backing,
        com.beltelor.TLPLib.Reactive.IObserver<ScreenEvent> eventStream, RuntimeSceneRefWithComponent<MemoryScreenBinding> sceneRef, LoadingCoverBinding.Init loading,
        CarMaterialFactory carMaterialFactory, LORVARELAnalytics analytics, Option<MiniGameCoinsParams> maybeCoinsParams
      ) : base(ScreensEnum.MiniGameMemory, analytics, maybeCoinsParams) {
        this.backing = backing;
        associatedScene = some<IScreenAssociatedScene>(new ScreenAssociatedScene(sceneRef));
        reportStart();
        // quitButton is optional, so the back event is wired only when a button is assigned.
        foreach (var quit in backing.quitButton.value) {
          quit.onClick.subscribe(backing.gameObject, _ => {
            eventStream.push(ScreenEventBackClicked.default_);
          });
        }

        // Replay is ignored while the coin view is shown. Otherwise it pushes a back event, loads
        // a fresh copy of the scene additively and switches to a new Init built from the loaded
        // binding with the same arguments, so the cards are dealt again.
        backing.replayButton.onClick.filter(_ => !coinsViewEnabled.value).subscribe(backing.gameObject, _ => {
          loading.startedLoading(cover: false);
          eventStream.push(ScreenEventBackClicked.default_);
          sceneRef.load(LoadSceneMode.Additive).onComplete(binding => {
            eventStream.push(new ScreenEventChangeToScreen(new Init(
              cars, binding, eventStream, sceneRef, loading, carMaterialFactory, analytics,
              maybeCoinsParams
            )));
            loading.finishedLoading();
          });
        });

        gameObject = backing.gameObject;

        // Initialize list of unflipped cards, one for each car
        var rng = Rng.now;

        // Relies on _parts holding at least one pair, as the NonEmpty attribute on the field
        // declares.
        var pairs = backing._parts.ToImmutableList().toNonEmpty().get;
        shuffleCards(pairs, ref rng);

        // Cars are put in random order before being zipped with the pairs, so which car lands on
        // which pair changes each game.
        unflippedCardPairs = cars
          .a.OrderBySafe(_ => rng.nextInt(ref rng)).zip(pairs.a)
          .Select(tpl => new MemoryCardPairWithCar(tpl._2, tpl._1.sprites))
          .ToList();

        foreach (var item in unflippedCardPairs)
          item.instantiate(carMaterialFactory);

        // Both halves get the same MemoryCardPairWithCar, so a match found from either click
        // removes that pair.
        foreach (var pair in unflippedCardPairs) {
          subscribeClick(pair.memoryCardPair.firstPart, pair);
          subscribeClick(pair.memoryCardPair.secondPart, pair);
        }
      }

      static void shuffleCards(NonEmpty<ImmutableList<MemoryCardPair>> pairs, ref Rng rng) {
        // The ref parameter can't be captured by the lambda below, so a local copy is used and the
        // advanced state is written back at the end.
        var r = rng;
        // Flattens to two positions per pair. With 2 pairs, positions p0 p1 p2 p3 might be ordered
        // as p2 p0 p3 p1, giving pair 0 the positions p2 and p0 and pair 1 the positions p3 and
        // p1.
        var shuffledPositions =
          pairs.a.SelectMany(pair => new[] {
            pair.firstPart.toggleable.transform.position,
            pair.secondPart.toggleable.transform.position
          })
          .OrderBySafe(_ => r.nextInt(ref r))
          .ToArray();

        // Only positions move; which cards form a pair, and so which car they show, stays the
        // same.
        for (var i = 0; i < pairs.a.Count; i++) {
          var pair = pairs.a[i];
          pair.firstPart.toggleable.transform.position = shuffledPositions[i * 2];
          pair.secondPart.toggleable.transform.position = shuffledPositions[i * 2 + 1];
        }
        rng = r;
      }

      /// <summary>
      /// Entry point for building an Init, since the constructor is private. An error from validate
      /// becomes Left; with no error the Init is built lazily as Right.
      /// </summary>
      public static Either<ErrorMsg, Init> create(
        NonEmpty<ImmutableList<CarBinding>> cars, MemoryScreenBinding backing,
        com.beltelor.TLPLib.Reactive.IObserver<ScreenEvent> eventStream, RuntimeSceneRefWithComponent<MemoryScreenBinding> sceneRef, LoadingCoverBinding.Init loading,
        CarMaterialFactory carMaterialFactory, LORVARELAnalytics analytics, Option<MiniGameCoinsParams> maybeCoinsParams
      ) =>
        MiniGamesScreen.validate(MiniGamesScreen.MiniGameType.Memory, cars, backing._parts.Length).toLeft(() =>
          new Init(cars, backing, eventStream, sceneRef, loading, carMaterialFactory, analytics, maybeCoinsParams)
        );

      void subscribeClick(MemoryCard card, MemoryCardPairWithCar clickedCardPair) {
        var toggleable = card.toggleable;
        toggleable.click.subscribe(gameObject, _ => {
          // Only closed cards in state A react. Clicks on an already opened card are ignored, so a
          // card is never compared with itself.
          if (toggleable.state != TwoStateToggleable.State.A) return;
          toggleable.playForward();
          backing.onAnyCardOpened.invoke();
          var clickedCardInInstance = new ClickedMemoryCard(card, clickedCardPair.carPrefab);

          if (cardInMemory.isSome) {
            var inMemory = cardInMemory.__unsafeGetValue;
            if (clickedCardInInstance.matches(inMemory)) {
              // if it's a match, remove them from the playing field
              onFlipSuccess(clickedCardPair);
            }
            else {
              onFlipFailure(card, inMemory);
            }
          }
          else {
            // if we're checking this card, put it into memory
            cardInMemory = clickedCardInInstance.some();
          }
        });
      }

      /// <summary>
      /// Hide two flipped memory cards and complete the game when no pairs are left.
      /// </summary>
      void onFlipSuccess(MemoryCardPairWithCar flippedCardPair) {
        // List.Remove compares this struct field by field, so the entry holding the same pair and
        // car is the one removed.
        unflippedCardPairs.Remove(flippedCardPair);
        backing.onAnyCardMatched.invoke();
        flippedCardPair.memoryCardPair.firstPart.onMatch();
        flippedCardPair.memoryCardPair.secondPart.onMatch();
        // An empty list means every pair has been matched, which ends the game.
        if (unflippedCardPairs.isEmpty()) {
          backing.allMatchedCorrectly.invoke();
          reportCompletion();
          _miniGameCompleted.push(unit);
        }
        // Clears the remembered card so the next opened card starts a new attempt.
        cardInMemory = Option<ClickedMemoryCard>.None;
      }

      /// <summary>
      /// Flip two flipped memory cards back after the failure is detected
      /// </summary>
      void onFlipFailure(MemoryCard flippedCardInInstance, ClickedMemoryCard cardInMemory) {
        backing.onAnyCardMismatched.invoke();
        flippedCardInInstance.onMismatch();
        cardInMemory.card.onMismatch();
        // Waits for the newly opened card to reach its end state, then the remembered one, and
        // only then rolls both back, so cards are not closed mid-animation.
        onToggleableEndState(flippedCardInInstance.toggleable)
            .flatMap(_ => onToggleableEndState(cardInMemory.card.toggleable))
            .onComplete(_ => {
              flippedCardInInstance.toggleable.rollBack();
              cardInMemory.card.toggleable.rollBack();
            });
        // The parameter shadows the field, hence this. Memory is cleared at once, so other cards
        // can be opened while the mismatched pair is still turning back.
        this.cardInMemory = this.cardInMemory.none;
      }

      public override GameObject gameObject { get; }

      /// <summary>
      /// Completes at once when the toggleable is already in state B; otherwise it waits on the
      /// future made from its current value.
      /// </summary>
      static Future<Unit> onToggleableEndState(TwoStateToggleable toggleable) =>
        toggleable.state != TwoStateToggleable.State.B ?
          toggleable.current.toFuture() :
          successful(unit);
    }
  }
}
