/*
 * Holds inspector-assigned references for a level-finish winnings box: car button, closed box,
 * animations, particles and coin clicker. It has no logic of its own.
 */
using com.beltelor.TLPLib.Functional;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens.LevelFinish {
  public class WinningsBox : MonoBehaviour {
    [NotNull] public CarButtonWon carButton;
    [NotNull] public GameObject boxClosed;
    [NotNull] public DOTweenAnimation boxPopAnimation;
    [NotNull] public ParticleSystem openingFlash, openingFlashBang, glitter;

    [NotNull] public CoinClicker coinsToClick;
    public int coinsToSpawn;

    /// <summary>
    /// Starts as an empty array, not null, so it can be iterated safely.
    /// </summary>
    [NotNull] public DOTweenAnimation[] enabledBoxAnimations = F.emptyArray<DOTweenAnimation>();
  }
}
