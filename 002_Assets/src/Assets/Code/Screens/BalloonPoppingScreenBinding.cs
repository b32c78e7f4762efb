/*
 * Runs a balloon-popping minigame round. The Init constructor draws a balloon count, pairs each
 * balloon with a random prefab and car up front, and starts a coroutine. The coroutine spawns one
 * balloon per interval at a random point on a horizontal line above this object. Each pop updates
 * the counter and progress bar and drops an auto-driving car at the balloon's position. Once every
 * balloon has been spawned, the round is judged against a popped-count threshold and reported to
 * analytics. A restart button reloads the scene and swaps in a fresh Init.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using AdvancedInspector;
using Assets.Code.Cars;
using Assets.Code.Cars.assets;
using Assets.Code.Cars.Customizable;
using Assets.Code.Init;
using Assets.Code.MiniGames;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.Code.Utils;
using Assets.modules.code_events.Events;
using Assets.modules.screen_controller;
using Code.Screens.MiniGames;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Collection;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.dispose;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Components.ui;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.validations;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static unity_setting_handles.Layers;

namespace Assets.Code.Screens {
	public class BalloonPoppingScreenBinding : ScreenBehaviour, IMB_OnDrawGizmosSelected {
		#region Backing

		#pragma warning disable 169
		[SerializeField, NotNull, NonEmpty] Balloon[] _balloonPrefabs;
		/// <summary>
		/// Builds a new list from the serialized array on every access, and relies on that array
		/// holding at least one prefab.
		/// </summary>
		NonEmpty<ImmutableList<Balloon>> balloonPrefabs => _balloonPrefabs.ToImmutableList().toNonEmpty().get;

		/// <summary>
		/// The balloon count for a round is drawn once from this range, in the Init constructor.
		/// </summary>
		[SerializeField] URange amountOfBalloons;
		/// <summary>
		/// Fraction of the drawn balloon count that must be popped to win.
		/// </summary>
		[SerializeField] Percentage howManyBalloonsToPopToWin;

		[SerializeField, NotNull] Text balloonsPoppedCount;
		[SerializeField, NotNull] Slider progressBar;

		[SerializeField, NotNull] Transform balloonParent;
		[SerializeField, NotNull, Help(HelpType.Info, "If a car touches any of these colliders, it gets destroyed.")] 
		Collider2D[] carDestructionColliders;

		[SerializeField, Help(HelpType.Info, "Y at which balloons get spawned (transform.position.y + this)")] 
		float spawnHeight;
		[SerializeField, Help(
			HelpType.Info,
			"Width of zone from point (X=transform.position.x, Y=spawn height) in " +
			"which balloons are randomly spawned"
		)] 
		float spawnWidth;
		[SerializeField] float spawnBalloonEverySeconds;
        
        [SerializeField, NotNull] UIClickForwarder restartButton;
        [SerializeField, NotNull] BaseCarWithWheels carPrefab;

		/// <summary>
		/// The spawn line is centred on this object's x position. With x = 0 and spawnWidth = 4,
		/// balloons appear between -2 and 2.
		/// </summary>
		float spawnXStart => transform.position.x - spawnWidth / 2;
		float spawnXEnd => transform.position.x + spawnWidth / 2;
		float spawnY => transform.position.y + spawnHeight;
		
		/// <summary>
		/// Draws the spawn line in red in the editor so the zone can be placed visually.
		/// </summary>
		public void OnDrawGizmosSelected() {
			Gizmos.color = Color.red;
			Gizmos.DrawLine(new Vector3(spawnXStart, spawnY), new Vector3(spawnXEnd, spawnY));
		}
		#pragma warning restore 169

		/// <summary>
		/// Designer hooks fired when a balloon spawns, when one is popped, and when the round is
		/// won or lost.
		/// </summary>
		[SerializeField, NotNull, CreateDerived]
		CodeEvent[] onBalloonSpawned = CodeEvent.empty;
		[SerializeField, NotNull, CreateDerived]
		CodeEvent[] onBalloonPopped = CodeEvent.empty;
		[SerializeField, NotNull, CreateDerived]
		CodeEvent[] onWin = CodeEvent.empty;
		[SerializeField, NotNull, CreateDerived]
		CodeEvent[] onLose = CodeEvent.empty;

		#endregion

		/// <summary>
		/// Screen-side logic for one round. Each restart builds a new instance around the freshly
		/// loaded scene binding.
		/// </summary>
		public sealed class Init : MiniGameWithCoinsReward {
			readonly BalloonPoppingScreenBinding backing;
			readonly CarMaterialFactory carMaterialFactory;

			public override Option<IScreenAssociatedScene> associatedScene { get; }
			public override bool useBackground => false;
            protected override Duration waitBeforeShowingCoins => 2.seconds();
            protected override string minigamePrefKey => "BalloonPop";
            readonly UnityCoroutine spawningCoroutine;

            public Init(
				BalloonPoppingScreenBinding backing, 
				com.beltelor.TLPLib.Reactive.IObserver<ScreenEvent> eventStream,
				NonEmpty<ImmutableList<CarBinding>> possibleCars,
				RuntimeSceneRefWithComponent<BalloonPoppingScreenBinding> sceneRef,
				LoadingCoverBinding.Init loading, 
				CarMaterialFactory carMaterialFactory,
				LORVARELAnalytics analytics,
				Option<MiniGameCoinsParams> maybeCoinsParams
			) : base(
				ScreensEnum.MiniGameBalloonPopping,
				analytics, maybeCoinsParams
			) {
				this.backing = backing;
				this.carMaterialFactory = carMaterialFactory;
				
				associatedScene = F.some(
					(IScreenAssociatedScene) new ScreenAssociatedScene(sceneRef)
				);

				// Restart is ignored while the coins view is shown. The subscription lives as long
				// as the backing game object.
				backing.restartButton
					.onClick
					.filter(_ => !coinsViewEnabled.value)
					.subscribe(backing.gameObject, _ => {
						loading.startedLoading();
						eventStream.push(ScreenEventBackClicked.default_);
						// The new Init is only pushed once the reloaded scene hands back its
						// binding, and the loading cover is lifted afterwards.
						sceneRef
						.load()
						.onComplete(binding => {
							eventStream.push(new ScreenEventChangeToScreen(new Init(
								binding, eventStream, possibleCars, sceneRef, loading,
								carMaterialFactory, analytics, maybeCoinsParams
							)));
							loading.finishedLoading();
						});
					});

				// The same generator state flows through prefab and car picks and then into the
				// coroutine, so each draw continues from the previous one.
				var rng = Rng.now;
				var spawnCount = backing.amountOfBalloons.random;
				
				reportStart(new AE_BalloonPopStart(
					spawnCount, minigamePrefKey, playSessionPref().value
				));
				// All balloon/car pairs are prepared before play, so every car's assets are loaded
				// synchronously here rather than mid-round.
				var balloonsToSpawn = Enumerable2
				.fromImperative(spawnCount, _ => {
					var prefab = backing.balloonPrefabs.random(ref rng);
					var carBinding = possibleCars.random(ref rng);
					var carCs = new BalloonCar(
						carBinding, carBinding.assetLoader.strict.loadSync()
					);
					return new BalloonToSpawn(prefab, carCs);
				}).ToImmutableArray();

				// The win threshold is the balloon count scaled by the percentage. For example, 8
				// balloons at 0.5 gives 4. A threshold of 0 means the round is always won.
				var howManyBalloonsToPop = (uint) (
					((float) spawnCount * backing.howManyBalloonsToPopToWin.value).toIntClamped()
				);

				//setting the count of popped balloons to 0
				backing.balloonsPoppedCount.text = (0).ToString();
				
				// The coroutine runs on the backing behaviour and is stopped in disable.
				spawningCoroutine = new UnityCoroutine(
					backing,
					balloonSpawning(rng, spawnCount, howManyBalloonsToPop, balloonsToSpawn)
				);
			}

			const uint NO_AMOUNT = 0; 
			IEnumerator balloonSpawning(
				Rng rng, uint amountOfBalloons, uint howManyBalloonsToPop, 
				ImmutableArray<BalloonToSpawn> balloonsToSpawn
			) {
				int balloonsPopped = 0;
				uint balloonsRemaining = amountOfBalloons;
				
				//Caching wait time as it creates garbage otherwise on mobile devices
				var spawnBalloonTime = new WaitForSeconds(backing.spawnBalloonEverySeconds);
				while (balloonsRemaining > NO_AMOUNT) {
					// Indexing by remaining count spawns the list back to front. With 3 balloons,
					// the indices used are 2, 1, then 0.
					var toSpawn = balloonsToSpawn[balloonsRemaining.toIntClamped() - 1];
					var balloon = spawnBalloon(ref rng, toSpawn.prefab);
					backing.onBalloonSpawned.invoke();
					// The pop handler is tracked so disable can cancel it for balloons still
					// alive. It captures this balloon's paired car.
					tracker.track(balloon.popped.onCompleteCancellable(_ => {
						balloonsPopped++;
						// Progress is measured against the win threshold, not the total. With a
						// threshold of 4, two pops give 0.5, and pops beyond the threshold push it
						// past 1.
						backing.progressBar.value = (balloonsPopped * 1f) / howManyBalloonsToPop;
						//Causes garbage, 
						//but it is acceptable here,
						//since the player should see the balloon count increasing
						backing.balloonsPoppedCount.text = balloonsPopped.ToString();
						backing.onBalloonPopped.invoke();
						createCar(
							balloon.transform.position, toSpawn.car
						);
					}));
					balloonsRemaining--;
					yield return spawnBalloonTime;
				}

				// The outcome is decided one interval after the last spawn. Pops after that still
				// update the counter and spawn cars, but do not change the result.
				if (balloonsPopped >= howManyBalloonsToPop) {
					backing.onWin.invoke();
					_miniGameCompleted.push(F.unit);
				}
				else {
					backing.onLose.invoke();
				}
				reportCompletion(new AE_BalloonPopComplete(
					(uint) balloonsPopped, minigamePrefKey, playSessionPref().value
				));
				yield return null;
			}

			/// <summary>
			/// The balloon keeps its prefab's z position. Only x (random along the spawn line) and
			/// y (spawn height) are overwritten before it is activated.
			/// </summary>
			Balloon spawnBalloon(ref Rng rng, Balloon prefab) {
				var balloon = GameObject.Instantiate(prefab, backing.balloonParent);
				var pos = balloon.transform.position;
				pos.x = rng.nextFloatInRange(new FRange(
					@from: backing.spawnXStart, to: backing.spawnXEnd
				), ref rng);
				pos.y = backing.spawnY;
				balloon.transform.position = pos;
				balloon.gameObject.SetActive(true);
				return balloon;
			}

			/// <summary>
			/// Spawns the car as a real player with the binding's default parts. It uses no
			/// player-specific data.
			/// </summary>
			void createCar(Vector3 position, BalloonCar car) {
				var carInstance = GameObject.Instantiate(backing.carPrefab);
				carInstance.init(
					realPlayer: true,
					carInitData: new BaseCar.CarInitData(
						car.binding.sprites, car.binding.sprites.defaultCarParts(),
						carMaterialFactory, Option<BaseCar.PlayerCarSpecificInitData>.None
					).some()
				);
				carInstance.transform.position = position;
				var autoPlay = carInstance.gameObject.AddComponent<CarAutoPlay>();
				autoPlay.car = carInstance;
				// The car stays idle until it first touches a Terrain-layer collider, and only
				// then starts auto-driving.
				carInstance.collisionEnters
					.filter(collision2D => collision2D.gameObject.layer == (int) Terrain)
					.subscribeForOneEvent(carInstance.gameObject.asDisposableTracker(),
						opt => autoPlay.go = true
					);
				// The first contact with any of the configured destruction colliders removes the
				// car. Both subscriptions end with the car's game object.
				carInstance.collisionEnters
					.filter(collision2D => backing.carDestructionColliders.anyGCFree(coll => collision2D.collider == coll))
					.subscribeForOneEvent(carInstance.gameObject.asDisposableTracker(),
						_ => Destroy(carInstance.gameObject)
					);
			}

			/// <summary>
			/// The coroutine is stopped before the tracker is disposed, so no further balloons are
			/// spawned and tracked after their subscriptions have been cancelled.
			/// </summary>
			public override void disable() {
				spawningCoroutine.stop();
				tracker.Dispose();
				base.disable();
			}

			public override GameObject gameObject => backing.gameObject;
			
			/// <summary>
			/// Pairs a car binding with the assets loaded from it when the round was built.
			/// </summary>
			public readonly struct BalloonCar : IEquatable<BalloonCar> {
				public readonly CarBinding binding;
				public readonly CarAssetsSO assets;
				
				public BalloonCar(CarBinding binding, CarAssetsSO assets) {
					this.binding = binding;
					this.assets = assets;
				}

				public override string ToString() {
					return $"{nameof(BalloonCar)}(" +
					       $"{nameof(binding)}: {binding}, " +
					       $"{nameof(assets)}: {assets}" +
					       ")";
				}

				/// <summary>
				/// Combines both field hashes with the multiplier 397, treating a null field as 0.
				/// </summary>
				public override int GetHashCode() {
					unchecked {
						return (((0 * 397) ^ (binding == null ? 0 : binding.GetHashCode())) * 397) ^ (assets == null ? 0 : assets.GetHashCode());
					}
				}

				public bool Equals(BalloonCar other) {
					return binding.Equals(other.binding) && assets.Equals(other.assets);
				}

				public override bool Equals(object obj) {
					if (ReferenceEquals(null, obj)) return false;
					return obj is BalloonCar car && Equals(car);
				}

				public static bool operator==(BalloonCar left, BalloonCar right) => left.Equals(right);
				public static bool operator!=(BalloonCar left, BalloonCar right) => !left.Equals(right);
			}

			/// <summary>
			/// One planned spawn: the balloon prefab to instantiate and the car released when it
			/// pops.
			/// </summary>
			readonly struct BalloonToSpawn : IEquatable<BalloonToSpawn> {
				public readonly Balloon prefab;
				public readonly BalloonCar car;

				public BalloonToSpawn(Balloon prefab, BalloonCar car) {
					this.prefab = prefab;
					this.car = car;
				}

				public override string ToString() {
					return $"{nameof(BalloonToSpawn)}(" +
					       $"{nameof(prefab)}: {prefab}, " +
					       $"{nameof(car)}: {car}" +
					       ")";
				}

				public override int GetHashCode() {
					unchecked {
						return (((0 * 397) ^ (prefab == null ? 0 : prefab.GetHashCode())) *
								397) ^ car.GetHashCode();
					}
				}

				public bool Equals(BalloonToSpawn other) {
					return prefab.Equals(other.prefab) && car.Equals(other.car);
				}

				public override bool Equals(object obj) {
					if (ReferenceEquals(null, obj)) {
						return false;
					}

					return obj is BalloonToSpawn b && Equals(b);
				}

				public static bool operator==(BalloonToSpawn left, BalloonToSpawn right) => left.Equals(right);
				public static bool operator!=(BalloonToSpawn left, BalloonToSpawn right) => !left.Equals(right);
			}

		}
	}
}
