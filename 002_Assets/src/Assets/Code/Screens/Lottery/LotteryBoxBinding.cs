/*
 * Holds the inspector-set references for one lottery box: its DOTween animations, opening particle
 * effects, shine, glitter, box object, car button and an opened flag.
 */
using DG.Tweening;
using UnityEngine;

namespace Assets.Code.Screens.Lottery {
    public class LotteryBoxBinding : MonoBehaviour {
        public DOTweenAnimation boxDoTween;
        public DOTweenAnimation boxShake;

        public ParticleSystem openingFlash;
        public ParticleSystem openingFlashBang;
        public Transform spinningShine;
        public ParticleSystem glitter;
        public GameObject box;
        public CarButtonLottery carButton;

        public bool opened;
    }
}
