/*
 * Spawns a batch of clickable coins scattered around configured spawn points, each looping on a
 * shared closed path from a random starting waypoint, and counts clicks in a reactive value.
 * spawnCoinsToClick sets up three finishing triggers on the shared tracker: the click count
 * reaching coinsToSpawn, a click on next, and a back press routed through handleBack. Each trigger
 * calls onDone and then cleanUpUnclickedCoins, which disposes the tracker and destroys the coins
 * still on screen. A clicked coin explodes, plays a sound, waits a second and shrinks before the
 * count rises and the coin is removed.
 */
using System;
using System.Collections.Generic;
using Assets.Code.Utils;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Reactive;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.validations;
using UnityEngine.Serialization;

namespace Assets.Code.Screens.LevelFinish {
  public class CoinClicker : MonoBehaviour {
    [SerializeField, NotNull] private CoinToClick coinToClickPrefab = null;
    readonly DisposableTracker tracker = new DisposableTracker();
    [SerializeField, NotNull] private Transform coinLayer = null;
    [SerializeField, NonEmpty] List<Vector3> spawnPoints;
    [SerializeField] int range = 100;
    [SerializeField, NotNull] DOTweenPath path = null;
    [SerializeField, FormerlySerializedAs("next")] UIClickForwarder _next = null;
    public UIClickForwarder next { get { return _next; }}

    readonly List<CoinToClick> coinObjects = new List<CoinToClick>();
    readonly RxRef<int> _coinsClicked = new RxRef<int>(0);
    public IRxVal<int> coinsClicked { get { return _coinsClicked; }}

    readonly System.Random randomNumberGenerator = new System.Random();
    [SerializeField] private Audio coinCollectSound;
    public void spawnCoinsToClick(
      int count, Sprite sprite, int coinsToSpawn, Action onDone
    ) {
      // Reset so clicks from an earlier batch don't count toward this batch's coinsToSpawn
      // threshold.
      _coinsClicked.value = 0;
      coinsClicked.subscribe(tracker, clickedCount => {
        // The count rises only once per spawned coin, so if count is below coinsToSpawn this never
        // fires and only next or back can finish the batch.
        if (clickedCount < coinsToSpawn) return;
        onDone();
        cleanUpUnclickedCoins();
      });
      next.onClick.subscribe(tracker, _ => {
        onDone();
        cleanUpUnclickedCoins();
      });
      backClicked.subscribe(tracker, _ => {
        onDone();
        cleanUpUnclickedCoins();
      });
      var pathVectors = path.wps.ToArray();
      for (var i = 0; i < count; i++) {
        // Coins cycle through the spawn points: with 3 points, coins 0 to 5 use points 0, 1, 2, 0,
        // 1, 2.
        var pointIndex = i % spawnPoints.Count;
        var spawnPoint = spawnPoints[pointIndex];
        var coin = Instantiate(coinToClickPrefab);
        coin.transform.SetParent(coinLayer);
        coin.setCoinSprite(sprite);
        coin.reset();
        coin.waitToBeClicked();
        // Next's upper bound is exclusive, so each axis is offset by -range to range inclusive;
        // with range 100 that is -100 to 100.
        coin.transform.localPosition = new Vector3(
          spawnPoint.x + randomNumberGenerator.Next(-range,  range + 1),
          spawnPoint.y + randomNumberGenerator.Next(-range,  range + 1)
        );

        coin.gameObject.uiClick().subscribeForOneEvent(tracker, _ => {
          coin.explode();
          AudioPlayer.play(coinCollectSound);
          // The count only rises after this one-second delay plus the 0.1 s shrink, so the
          // threshold handler runs about 1.1 s after the last click.
          ASync.WithDelay(1, () => {
            coin.transform.DOScale(Vector3.zero, 0.1f).Play().OnComplete(() => {
              _coinsClicked.value++;
              coin.transform.localScale = Vector3.one;
              coinObjects.Remove(coin);
              Destroy(coin.gameObject);
            });
          }, coin);
        });
        // Picks a starting waypoint in [0, length) so coins don't move in lockstep.
        var pushVectorBy = randomNumberGenerator.Next(pathVectors.Length);
        addPath(pathVectors, pushVectorBy, coin);
        coinObjects.Add(coin);
      }
    }

    /// <summary>
    /// Rotates the waypoints by pushVectorBy and loops the coin's inner transform along them as a
    /// closed Catmull-Rom path every 5 seconds, forever, without turning it to face the direction
    /// of travel.
    /// </summary>
    private static void addPath(Vector3[] pathVectors, int pushVectorBy, CoinToClick coin) {
      var vectors = shiftVector(pathVectors, pushVectorBy);
      coin.forMovingLocally.localPosition = pathVectors[0];
      var tween = coin.forMovingLocally.DOLocalPath(vectors, 5f, PathType.CatmullRom, PathMode.Full3D, 20)
        .SetLoops(-1, LoopType.Restart).SetUpdate(UpdateType.Normal)
        .SetEase(Ease.Linear);
      tween.plugOptions.isClosedPath = true;
      tween.plugOptions.orientType = DG.Tweening.Plugins.Options.OrientType.None;
      tween.Play();
    }

    /// <summary>
    /// Rotates left by the given amount: [A, B, C, D] by 1 gives [B, C, D, A]; by equal to the
    /// length keeps the order, and an empty array yields an empty array.
    /// </summary>
    private static Vector3[] shiftVector(Vector3[] pathToTranslate, int by ) {
      var newPath = new Vector3[pathToTranslate.Length];
      for (var i = 0; i < pathToTranslate.Length; i++) {
        newPath[i] = pathToTranslate[(i + by) % pathToTranslate.Length];
      }
      return newPath;
    }

    void cleanUpUnclickedCoins() {
      // Ending the tracker's subscriptions comes before destroying the remaining coins.
      tracker.Dispose();
      foreach (var t in coinObjects) {
        Destroy(t.gameObject);
      }
      coinObjects.Clear();
    }

    readonly Subject<Unit> backClicked = new Subject<Unit>();
    /** true if back button handling was consumed */
    public bool handleBack() {
      // Back is consumed only while this object is active; the push reaches whatever handler
      // spawnCoinsToClick registered.
      if (gameObject.activeSelf) {
        backClicked.push(F.unit);
        return true;
      }
      return false;
    }
  }
}
