/*
 * Reports each instance to a static ActiveInstanceTracker from Unity's OnEnable and OnDisable, and
 * lets callers switch the instance's GameObject on or off.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Data;
using UnityEngine;

namespace Assets.Code.Ads.GreedyGame
{
   
    public class GreedyGameEnableGameObjectOnActivePromotion : MonoBehaviour, IMB_OnEnable, IMB_OnDisable
    {
        public static readonly ActiveInstanceTracker<GreedyGameEnableGameObjectOnActivePromotion> instances = 
            new ActiveInstanceTracker<GreedyGameEnableGameObjectOnActivePromotion>();

        /// <summary>
        /// Deactivating the GameObject fires OnDisable, so this call also reports the instance to
        /// the tracker.
        /// </summary>
        public void setActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public void OnEnable() { instances.onEnable(this); }
        public void OnDisable() { instances.onDisable(this); }
    }
}
