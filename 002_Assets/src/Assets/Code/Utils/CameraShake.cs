/*
 * Sets a custom shake duration and magnitude on each level yielded by PlayScreen.instance; shake
 * does nothing else.
 */
using Assets.Code.Screens;
using UnityEngine;

namespace Assets.Code.Utils
{
    public class CameraShake : MonoBehaviour
    {
        [SerializeField] private float duration = 0.5f;
        [SerializeField] private float strength = 0.2f;

        public void shake()
        {
            foreach(var level in PlayScreen.instance){
                level.customShakeSeconds = duration;
                level.customShakeMagnitude = strength;
            }
        }

    }
}
